/*
 * Static helpers that turn metering-scheme definitions into names, flags, lookup tables and
 * database rows. Many checks read a DbMeasureScheme's node equipment, resolve its EquipTypeInfo
 * through EquipTypeHelper, then test the scheme's SchemeSystemTypeEnum flags. Two lazily built
 * read-only maps are cached in static fields: channel-type descriptions and scheme types keyed by
 * the Guid in their VspGuidAttribute. Sync loads scheme files from disk and writes new or changed
 * ones to DbScheme rows through FileStore. It also removes rows that have no file. The event
 * methods map equipment events and their bit groups onto scheme channels or systems, filtered by
 * season and by which scheme parameters are bound to equipment measure params.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	#region SchemeHelper
	public static class SchemeHelper
	{
		#region Fields
		/// <summary>
		/// Cache for SchemeTypesByGuid, null until that property is first read.
		/// </summary>
		private static ReadOnlyDictionary<Guid, SchemeTypeEnum> schemeTypesByGuid;
		/// <summary>
		/// Cache for SchemeChannelTypes, null until that property is first read; both caches are
		/// built once and then reused.
		/// </summary>
		private static ReadOnlyDictionary<SchemeChannelTypeEnum, SchemeChannelTypeInfo> schemeChannelTypes;
		#endregion Fields

		#region Methods
		/// <summary>
		/// Полное наименование точки учета с такими именем, прибором и системой (как DbMeasureScheme.FullName,
		/// например для точки, которой еще нет в БД).
		/// </summary>
		public static string GetMeasureSchemeFullName(string name, DbEquip equip, int? system)
		{
			// A null name starts as an empty string, so the appends below never see null. With
			// name "A", an equipment type named "T", system 2 named "S" and serial "123", the
			// result is "A, T (S), 123".
			string result = name ?? String.Empty;
			if (equip != null)
			{
				EquipTypeInfo eti = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
				if (eti != null)
				{
					// The comma separator is added only when something is already in the result,
					// so an empty name gives "T" instead of ", T".
					if (!StringHelper.IsNullOrWhiteSpace(result))
						result += ", ";
					result += eti.Name;
					// The system suffix appears only when the equipment type defines a
					// MeasureSystem whose Number equals the requested system; an unknown number
					// adds nothing.
					MeasureSystem measureSystem = system.HasValue ? eti.MeasureSystems.FirstOrDefault(c => c.Number == system.Value) : null;
					if (measureSystem != null)
						result += " (" + measureSystem.Name + ")";
				}
				// The serial number is appended even when the equipment type could not be
				// resolved, with a comma only if text precedes it.
				if (!StringHelper.IsNullOrWhiteSpace(equip.SerialNumber))
					result += (StringHelper.IsNullOrWhiteSpace(result) ? "" : ", ") + equip.SerialNumber;
			}
			else if (system.HasValue)
				result += " (ИС" + system.Value.ToString() + ")";
			// Without equipment the system number is shown as " (ИС" plus the number, e.g. name
			// "A" and system 3 give "A (ИС3)"; with no equipment and no system the name is
			// returned unchanged.
			return result;
		}
		/// <summary>
		/// True when at least one channel carries both Temperature and TemperatureAverage; a scheme
		/// with no channels yields false.
		/// </summary>
		public static bool HasTemperatureAndTemperatureAverage(SchemeInfo scheme)
		{
			return scheme.Channels.Any(it => it.FindParam(CommonParamEnum.Temperature) != null && it.FindParam(CommonParamEnum.TemperatureAverage) != null);
		}

		/// <summary>
		/// Prefers the system node reached through the node equipment's group connection, and falls
		/// back to the measure scheme's own SystemNodeId; null when neither is set.
		/// </summary>
		public static int? GetSystemNodeId(DbMeasureScheme measureScheme)
		{
			return measureScheme.NodeEquipId?.EquipId.GroupConnectionId?.SystemNodeId.Id ?? measureScheme.SystemNodeId?.Id;
		}

		/// <summary>
		/// True when any of the SO, SV or GVS flags is set; AllowCalcAverageMassTemperature and
		/// AllowBrarerelReport rely on it.
		/// </summary>
		public static bool IsHaveHeat(this SchemeSystemTypeEnum systemType)
		{
			return systemType.HasFlag(SchemeSystemTypeEnum.SO) || systemType.HasFlag(SchemeSystemTypeEnum.SV) || systemType.HasFlag(SchemeSystemTypeEnum.GVS);
		}

		/// <summary>
		/// Средневзвешенная по массе температура считается для систем, переносящих тепло (как IsHaveHeat).
		/// </summary>
		public static bool AllowCalcAverageMassTemperature(SchemeSystemTypeEnum systemType)
		{
			return systemType.IsHaveHeat();
		}

		/// <summary>
		/// True when SO or SV is set; unlike IsHaveHeat, GVS alone does not count.
		/// </summary>
		public static bool IsHaveSeasons(this SchemeSystemTypeEnum systemType)
		{
			return systemType.HasFlag(SchemeSystemTypeEnum.SO) || systemType.HasFlag(SchemeSystemTypeEnum.SV);
		}

		/// <summary>
		/// Analysis is offered only for a measure scheme bound to node equipment; the equipment
		/// type and system type are not checked here.
		/// </summary>
		public static bool AllowAnalysis(DbMeasureScheme measureScheme)
		{
			return measureScheme.NodeEquipId != null;
		}

		/// <summary>
		/// The checks run from cheapest to most specific: no node equipment, then an unknown
		/// equipment type or one without archives, then a system type lacking SO or SV each return
		/// false.
		/// </summary>
		public static bool AllowTemperatureGraph(DbMeasureScheme measureScheme)
		{
			if (measureScheme.NodeEquipId == null) {
				return false;
			}

			// The equipment type is looked up by casting the stored type code to
			// EquipTypeCodeEnum; a code with no registered type gives null and the method returns
			// false.
			EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
			if (equipType == null || !equipType.IsHaveArchives) {
				return false;
			}

			if (!AllowTemperatureGraph((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same flag test as IsHaveSeasons, so temperature graphs and seasons currently apply to
		/// the same system types.
		/// </summary>
		public static bool AllowTemperatureGraph(this SchemeSystemTypeEnum systemType)
		{
			return systemType.HasFlag(SchemeSystemTypeEnum.SO) || systemType.HasFlag(SchemeSystemTypeEnum.SV);
		}

		/// <summary>
		/// Requires node equipment whose type has a daily archive table, and a system type with SO,
		/// SV or GVS; any missing piece returns false.
		/// </summary>
		public static bool AllowRegimeConsumption(DbMeasureScheme measureScheme)
		{
			if (measureScheme.NodeEquipId == null) {
				return false;
			}

			EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
			if (equipType == null || equipType.FindArchiveTable(ArchiveTypeEnum.Day) == null) {
				return false;
			}

			if (!AllowRegimeConsumption((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same flags as IsHaveHeat; kept as its own method so the two rules can differ later
		/// without touching callers.
		/// </summary>
		public static bool AllowRegimeConsumption(SchemeSystemTypeEnum systemType)
		{
			return systemType.HasFlag(SchemeSystemTypeEnum.SO) || systemType.HasFlag(SchemeSystemTypeEnum.SV) || systemType.HasFlag(SchemeSystemTypeEnum.GVS);
		}

		/// <summary>
		/// Same structure as AllowRegimeConsumption, but the system-type test accepts only schemes
		/// with the GVS flag.
		/// </summary>
		public static bool AllowQualityHws(DbMeasureScheme measureScheme)
		{
			if (measureScheme.NodeEquipId == null) {
				return false;
			}

			EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
			if (equipType == null || equipType.FindArchiveTable(ArchiveTypeEnum.Day) == null) {
				return false;
			}

			if (!AllowQualityHws((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType)) {
				return false;
			}

			return true;
		}

		public static bool AllowQualityHws(SchemeSystemTypeEnum systemType)
		{
			return systemType.HasFlag(SchemeSystemTypeEnum.GVS);
		}

		/// <summary>
		/// Unlike the sibling checks, the system type is tested first and a null EquipId under the
		/// node equipment also returns false; the result depends on the equipment type having a
		/// daily archive table.
		/// </summary>
		public static bool AllowBrarerelReport(DbMeasureScheme measureScheme)
		{
			if (!IsHaveHeat((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType)) {
				return false;
			}

			if (measureScheme.NodeEquipId?.EquipId == null) {
				return false;
			}

			EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
			return equipType?.FindArchiveTable(ArchiveTypeEnum.Day) != null;
		}
		#endregion Methods

		#region Props
		/// <summary>
		/// First access builds the map by reflection over SchemeTypeEnum, later accesses return the
		/// cached instance.
		/// </summary>
		public static ReadOnlyDictionary<Guid, SchemeTypeEnum> SchemeTypesByGuid {
			get
			{
				if (schemeTypesByGuid == null) {
					schemeTypesByGuid = GetSchemeTypesByGuid();
				}

				return schemeTypesByGuid;
			}
		}

		/// <summary>
		/// First access builds the fixed channel-type table, later accesses return the cached
		/// instance.
		/// </summary>
		public static ReadOnlyDictionary<SchemeChannelTypeEnum, SchemeChannelTypeInfo> SchemeChannelTypes {
			get
			{
				if (schemeChannelTypes == null) {
					schemeChannelTypes = GetSchemeChannelTypes();
				}

				return schemeChannelTypes;
			}
		}
		#endregion Props

		#region Make
		/// <summary>
		/// Each entry pairs a channel type with the system it belongs to and its flow direction;
		/// e.g. Condensat belongs to PS as Reverse, while SO_out_rev belongs to SO but counts as
		/// Direct. SN and Air channels carry the None system.
		/// </summary>
		private static ReadOnlyDictionary<SchemeChannelTypeEnum, SchemeChannelTypeInfo> GetSchemeChannelTypes()
		{
			var dict = new List<SchemeChannelTypeInfo> {
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.HVS, SchemeSystemTypeEnum.HVS, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.STV, SchemeSystemTypeEnum.STV, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.GS, SchemeSystemTypeEnum.GS, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.PS, SchemeSystemTypeEnum.PS, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.Condensat, SchemeSystemTypeEnum.PS, SchemeChannelDirectionEnum.Reverse),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.MS, SchemeSystemTypeEnum.MS, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.Refill, SchemeSystemTypeEnum.Refill, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.SO_in, SchemeSystemTypeEnum.SO, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.SO_out, SchemeSystemTypeEnum.SO, SchemeChannelDirectionEnum.Reverse),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.SO_out_rev, SchemeSystemTypeEnum.SO, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.GVS_in, SchemeSystemTypeEnum.GVS, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.GVS_out, SchemeSystemTypeEnum.GVS, SchemeChannelDirectionEnum.Reverse),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.SN_in, SchemeSystemTypeEnum.None, SchemeChannelDirectionEnum.Direct),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.SN_out, SchemeSystemTypeEnum.None, SchemeChannelDirectionEnum.Reverse),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.ES_Tarif, SchemeSystemTypeEnum.ES, SchemeChannelDirectionEnum.Unknown),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.ES_Phase, SchemeSystemTypeEnum.ES, SchemeChannelDirectionEnum.Unknown),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.Air_inside, SchemeSystemTypeEnum.None, SchemeChannelDirectionEnum.Unknown),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.Air_outside, SchemeSystemTypeEnum.None, SchemeChannelDirectionEnum.Unknown),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.Level, SchemeSystemTypeEnum.Level, SchemeChannelDirectionEnum.Unknown),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.Pressure, SchemeSystemTypeEnum.Pressure, SchemeChannelDirectionEnum.Unknown),
				new SchemeChannelTypeInfo(SchemeChannelTypeEnum.Temperature, SchemeSystemTypeEnum.Temperature, SchemeChannelDirectionEnum.Unknown),
			};

			// ToDictionary keys by channel type, so listing one type twice above would throw
			// ArgumentException on the first read of SchemeChannelTypes.
			return new ReadOnlyDictionary<SchemeChannelTypeEnum, SchemeChannelTypeInfo>(dict.ToDictionary(it => it.Type));
		}

		/// <summary>
		/// Returns the table entry for the type, or the default value when the type is not in the
		/// table.
		/// </summary>
		public static SchemeChannelTypeInfo FindSchemeChannelTypeInfo(SchemeChannelTypeEnum type)
		{
			SchemeChannelTypes.TryGetValue(type, out var value);
			return value;
		}

		/// <summary>
		/// Walks every SchemeTypeEnum value and keeps only those whose field carries a
		/// VspGuidAttribute; if two values share a Guid, the later one in enumeration order
		/// overwrites the earlier.
		/// </summary>
		private static ReadOnlyDictionary<Guid, SchemeTypeEnum> GetSchemeTypesByGuid()
		{
			Dictionary<Guid, SchemeTypeEnum> d = new Dictionary<Guid, SchemeTypeEnum>();

			foreach (SchemeTypeEnum st in VspCommonHelper.GetEnumValues<SchemeTypeEnum>()) {
				Guid? g = GetGuid(st);
				if (g.HasValue) {
					d[g.Value] = st;
				}
			}

			return new ReadOnlyDictionary<Guid, SchemeTypeEnum>(d);
		}

		/// <summary>
		/// Finds the enum field by the value's name, so a value that is not a single named member
		/// has no field and yields null, as does a member without VspGuidAttribute.
		/// </summary>
		public static Guid? GetGuid(SchemeTypeEnum schemeType)
		{
			var fi = typeof(SchemeTypeEnum).GetField(schemeType.ToString());
			if (fi != null) {
				var g = fi.GetCustomAttributes(typeof(VspGuidAttribute), false).Cast<VspGuidAttribute>().FirstOrDefault();
				if (g != null) {
					return g.Guid;
				}
			}

			return null;
		}

		/// <summary>
		/// Reads the SuffixAttribute text from the channel type's enum field; null when the field
		/// or the attribute is absent.
		/// </summary>
		public static string GetSuffix(SchemeChannelTypeEnum channelType)
		{
			var fi = typeof(SchemeChannelTypeEnum).GetField(channelType.ToString());
			if (fi != null) {
				SuffixAttribute attr = fi.GetCustomAttributes(typeof(SuffixAttribute), false).Cast<SuffixAttribute>().FirstOrDefault();
				if (attr != null) {
					return attr.Suffix;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns SchemeTypeEnum.None for a Guid that no enum member carries.
		/// </summary>
		public static SchemeTypeEnum FindSchemeType(Guid guid)
		{
			SchemeTypeEnum result = SchemeTypeEnum.None;
			SchemeTypesByGuid.TryGetValue(guid, out result);
			return result;
		}

		public static SchemeTypeEnum FindSchemeType(string strGuid)
		{
			Guid guid;
			// Only the hyphenated "D" format is accepted; braces, "N" format or a null string all
			// fall through to None.
			if (Guid.TryParseExact(strGuid, "D", out guid)) {
				return FindSchemeType(guid);
			}

			return SchemeTypeEnum.None;
		}

		/// <summary>
		/// Scheme types without a VspGuidAttribute cannot be looked up and give null without
		/// querying.
		/// </summary>
		public static DbScheme GetScheme(Session session, SchemeTypeEnum schemeType)
		{
			var guid = GetGuid(schemeType);
			if (!guid.HasValue)
				return null;

			return GetScheme(session, guid.Value);
		}

		public static DbScheme GetScheme(Session session, Guid schemeGuid)
		{
			// DbScheme stores its Guid as a "D" formatted string, so the key is formatted the same
			// way before the string comparison; null when no row matches.
			return session.Query<DbScheme>().Where(c => c.Guid == schemeGuid.ToString("D")).ToArray().FirstOrDefault();
		}

		public static bool EqualChannels(IEnumerable<SchemeChannelKey> x, IEnumerable<SchemeChannelKey> y)
		{
			// Null sequences count as empty, and both sides are sorted with SchemeChannelComparer
			// before an element-wise compare, so order does not matter but counts do: {a,b} equals
			// {b,a} but not {a,a,b}.
			return ((x ?? new SchemeChannelKey[0]).OrderBy(it1 => it1, SchemeChannelComparer.Value)).SequenceEqual((y ?? new SchemeChannelKey[0]).OrderBy(it2 => it2, SchemeChannelComparer.Value));
		}

		/// <summary>
		/// No prefix and no channel, so the result is just the parameter name, optionally followed
		/// by "_Total".
		/// </summary>
		public static string GetFieldName(CommonParamInfo commonParam, bool isTotal = false)
		{
			return GetFieldName(String.Empty, null, commonParam, isTotal);
		}

		public static string GetFieldName(SchemeParamInfo schemeParamInfo, bool isTotal = false)
		{
			return GetFieldName(String.Empty, schemeParamInfo.ChannelKey, schemeParamInfo.CommonParam, isTotal);
		}

		/// <summary>
		/// Field names for channel parameters get the "Scheme" prefix, giving
		/// "Scheme_&lt;channel&gt;_&lt;param name&gt;".
		/// </summary>
		public static string GetFieldName(SchemeChannelKey channel, CommonParamInfo commonParam, bool isTotal = false)
		{
			return GetFieldName("Scheme", channel, commonParam, isTotal);
		}

		/// <summary>
		/// Parts are joined with "_" only between non-empty pieces; e.g. prefix "Scheme", a channel
		/// whose ToString is "C1" and a parameter named "P" with isTotal give "Scheme_C1_P_Total",
		/// while an empty prefix and no channel give "P".
		/// </summary>
		public static string GetFieldName(string prefix, SchemeChannelKey channel, CommonParamInfo commonParam, bool isTotal)
		{
			string result = string.Empty;

			if (!StringHelper.IsNullOrWhiteSpace(prefix)) {
				result += prefix;
			}

			if (channel != null) {
				if (result.Length > 0) {
					result += "_";
				}

				result += channel.ToString();
			}

			if (result.Length > 0) {
				result += "_";
			}

			result += commonParam.Name;

			if (isTotal) {
				result += "_Total";
			}

			return result;
		}

		/// <summary>
		/// Builds "&lt;channel name&gt; - &lt;param description&gt;", or just the description for
		/// scheme-level params, plus " - Интегральное значение" when isTotal is set.
		/// </summary>
		public static string GetFieldDescription(SchemeParamInfo schemeParamInfo, bool isTotal = false)
		{
			StringBuilder sb = new StringBuilder();
			if (schemeParamInfo.ChannelKey != null) {
				sb.Append(schemeParamInfo.ChannelKey.Name);
			}

			if (sb.Length > 0) {
				sb.Append(" - ");
			}

			sb.Append(schemeParamInfo.CommonParam.Description);

			if (isTotal) {
				sb.Append(" - Интегральное значение");
			}

			return sb.ToString();
		}

		public static string GetShortName(SchemeParamInfo schemeParamInfo, bool isTotal = false)
		{
			return GetShortName(schemeParamInfo.Parent, schemeParamInfo.CommonParam, isTotal);
		}

		/// <summary>
		/// ShortName is used as a format string: for channel params its {0} is replaced by the
		/// channel suffix, for scheme-level params it is appended as is.
		/// </summary>
		private static string GetShortName(SchemeParamСontainer container, CommonParamInfo commonParamInfo, bool isTotal)
		{
			StringBuilder sb = new StringBuilder();
			if (container is SchemeChannelInfo) {
				SchemeChannelInfo channelInfo = (SchemeChannelInfo)container;
				string x = SchemeHelper.GetSuffix(channelInfo.Key.ChannelType);
				if (channelInfo.Parent != null && channelInfo.Parent != null) {
					// Excluded channels get the "_к" marker so they do not collide with the
					// regular channel of the same type.
					if (channelInfo.Key.IsExclude) {
						x += "_к";
					}

					// The channel number is appended only when the parent scheme has more than one
					// channel with the same type and the same exclude flag; e.g. two SO_in
					// channels numbered 1 and 2 give the suffix followed by 1 and 2, while a
					// single one gets no number.
					if (channelInfo.Parent.Channels.Count(it => it.Key.ChannelType == channelInfo.Key.ChannelType && it.Key.IsExclude == channelInfo.Key.IsExclude) > 1) {
						x += channelInfo.Key.Number.ToString();
					}
				}

				sb.AppendFormat(commonParamInfo.ShortName, x);
			} else {
				sb.Append(commonParamInfo.ShortName);
			}

			if (isTotal) {
				sb.Append("_Total");
			}

			return sb.ToString();
		}

		public static string GetSystemTypeName(SchemeSystemTypeEnum systemType)
		{
			// Joins, with "+", the descriptions of the flag values that GetEnumUsedFlagValues
			// returns for the combined system type.
			return StringHelper.Concat(VspCommonHelper.GetEnumUsedFlagValues(systemType).Select(it => VspCommonHelper.GetDescription(it)).ToList(), "+");
		}

		/// <summary>
		/// Lists the channel types a scheme of the given systems may have, in a fixed order; SO and
		/// SV share the three SO channels, which are added once even when both flags are set.
		/// </summary>
		public static List<SchemeChannelTypeEnum> GetSchemeChannelTypes(SchemeSystemTypeEnum systemType)
		{
			List<SchemeChannelTypeEnum> result = new List<SchemeChannelTypeEnum>();
			if (systemType.HasFlag(SchemeSystemTypeEnum.SO) || systemType.HasFlag(SchemeSystemTypeEnum.SV)) {
				result.Add(SchemeChannelTypeEnum.SO_in);
				result.Add(SchemeChannelTypeEnum.SO_out);
				result.Add(SchemeChannelTypeEnum.SO_out_rev);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.GVS)) {
				result.Add(SchemeChannelTypeEnum.GVS_in);
				result.Add(SchemeChannelTypeEnum.GVS_out);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.Refill)) {
				result.Add(SchemeChannelTypeEnum.Refill);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.HVS)) {
				result.Add(SchemeChannelTypeEnum.HVS);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.STV)) {
				result.Add(SchemeChannelTypeEnum.STV);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.PS)) {
				result.Add(SchemeChannelTypeEnum.PS);
				result.Add(SchemeChannelTypeEnum.Condensat);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.GS)) {
				result.Add(SchemeChannelTypeEnum.GS);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.ES)) {
				result.Add(SchemeChannelTypeEnum.ES_Tarif);
				result.Add(SchemeChannelTypeEnum.ES_Phase);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.Level)) {
				result.Add(SchemeChannelTypeEnum.Level);
			}

			if (systemType.HasFlag(SchemeSystemTypeEnum.Pressure)) {
				result.Add(SchemeChannelTypeEnum.Pressure);
			}

			return result;
		}

		/// <summary>
		/// Parameters mapped to null have no channel-type list, while the others carry the set of
		/// channel types paired with that parameter; e.g. Temperature lists the SO, GVS, PS and
		/// Condensat channels but not HVS.
		/// </summary>
		public static Dictionary<CommonParamEnum, HashSet<SchemeChannelTypeEnum>> GetCommonParamsForView()
		{
			Dictionary<CommonParamEnum, HashSet<SchemeChannelTypeEnum>> result = new Dictionary<CommonParamEnum, HashSet<SchemeChannelTypeEnum>>();
			result[CommonParamEnum.ThermalEnergyConsumedTS] = null;
			result[CommonParamEnum.ThermalEnergyConsumedSO] = null;
			result[CommonParamEnum.ThermalEnergyConsumedGVS] = null;
			result[CommonParamEnum.ThermalEnergyConsumedPs] = null;

			result[CommonParamEnum.WeightConsumedTS] = null;
			result[CommonParamEnum.WeightConsumedSO] = null;
			result[CommonParamEnum.WeightConsumedGVS] = null;
			result[CommonParamEnum.WeightConsumedRefill] = null;
			result[CommonParamEnum.WeightConsumedPs] = null;

			result[CommonParamEnum.VolumeConsumedGVS] = null;
			result[CommonParamEnum.VolumeConsumedRefill] = null;
			result[CommonParamEnum.VolumeConsumedHVSDirect] = null;
			result[CommonParamEnum.VolumeConsumedHVSReverse] = null;
			result[CommonParamEnum.VolumeConsumedHVS] = null;

			result[CommonParamEnum.VolumeSTV] = null;
			result[CommonParamEnum.VolumeStandartGas] = null;

			result[CommonParamEnum.TimeWorkSO] = null;
			result[CommonParamEnum.TimeWorkGVS] = null;
			result[CommonParamEnum.TimeWorkRefill] = null;
			result[CommonParamEnum.TimeWorkHVS] = null;
			result[CommonParamEnum.TimeWorkSTV] = null;
			result[CommonParamEnum.TimeWorkPs] = null;
			result[CommonParamEnum.TimeWorkGas] = null;

			result[CommonParamEnum.ElectricEnergyActiveSum] = null;
			result[CommonParamEnum.ElectricEnergyActiveDirectSum] = null;
			result[CommonParamEnum.ElectricEnergyActiveReverseSum] = null;
			result[CommonParamEnum.ElectricEnergyReactiveSum] = null;
			result[CommonParamEnum.ElectricEnergyReactiveDirectSum] = null;
			result[CommonParamEnum.ElectricEnergyReactiveReverseSum] = null;

			result[CommonParamEnum.ElectricPowerActiveDirectSum] = null;
			result[CommonParamEnum.ElectricPowerActiveReverseSum] = null;
			result[CommonParamEnum.ElectricPowerReactiveDirectSum] = null;
			result[CommonParamEnum.ElectricPowerReactiveReverseSum] = null;

			result[CommonParamEnum.Temperature] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in,
				SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat }.ToHashSet();

			result[CommonParamEnum.Weight] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in,
				SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat }.ToHashSet();

			result[CommonParamEnum.VolumeDirect] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV }.ToHashSet();
			result[CommonParamEnum.VolumeReverse] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV }.ToHashSet();
			result[CommonParamEnum.Volume] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV }.ToHashSet();
			result[CommonParamEnum.VolumeStandart] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.GS }.ToHashSet();

			result[CommonParamEnum.Pressure] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in,
				SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Pressure }.ToHashSet();

			result[CommonParamEnum.ElectricEnergyActiveDirect] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.ES_Tarif }.ToHashSet();
			result[CommonParamEnum.ElectricEnergyActiveReverse] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.ES_Tarif }.ToHashSet();
			result[CommonParamEnum.ElectricEnergyReactiveDirect] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.ES_Tarif }.ToHashSet();
			result[CommonParamEnum.ElectricEnergyReactiveReverse] = new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.ES_Tarif }.ToHashSet();

			return result;
		}
		/// <summary>
		/// Always scans the shared system-scheme folder. The executable's scheme folder is added
		/// only when onlySystemScheme is false, and rows without a matching file are removed
		/// unless a file failed to load.
		/// </summary>
		public static void Sync(UnitOfWork session, bool onlySystemScheme)
		{
			// The common system-scheme folder is always scanned first; the executable's scheme
			// folder is added only for a full sync.
			List<VspPathInfo> schemePaths = new List<VspPathInfo>();
			schemePaths.Add(VspPathInfo.Create(VspPathStoreEnum.Common, VspPathEnum.SystemScheme));
			if (!onlySystemScheme) {
				schemePaths.Add(VspPathInfo.Create(VspPathStoreEnum.Exe, VspPathEnum.Scheme));
			}

			// Removal of rows without files is always requested from this entry point; the private
			// overload still skips it after a load failure.
			Sync(session, schemePaths, true, onlySystemScheme);
		}

		private static void Sync(UnitOfWork session, List<VspPathInfo> schemePaths, bool removeExcessSchemeFromDb, bool onlySystemSchemes)
		{
			// A set, so a file reached through both roots is loaded only once.
			HashSet<string> listFilePath = new HashSet<string>();
			foreach (VspPathInfo pi in schemePaths) {
				// Scheme files are collected recursively from each root by the scheme file
				// extension.
				listFilePath.AddRange(DirectoryHelper.GetFilesSafe(VspGlobal.GetPath(pi), String.Format("*.{0}", VspGlobal.FileExtentions.SchemeFile), SearchOption.AllDirectories));
			}

			// Existing rows are keyed by their parsed "D" Guid; a row with a malformed Guid makes
			// ParseExact throw, and two rows with the same Guid make ToDictionary throw.
			Dictionary<Guid, DbScheme> dictDbSchemes = session.Query<DbScheme>().ToArray().ToDictionary(it => Guid.ParseExact(it.Guid, "D"));

			Dictionary<Guid, SchemeInfo> schemesInfo = new Dictionary<Guid, SchemeInfo>();
			bool loadFailed = false;
			// Files that fail to load or throw are skipped, and the removal step below then deletes
			// nothing. When two files carry the same scheme Guid, the one enumerated last wins.
			foreach (string f in listFilePath) {
				// A file removed between listing and loading is skipped without setting
				// loadFailed.
				if (File.Exists(f)) {
					try {
						SchemeInfo si = SchemeInfo.Load(FileStore.FromFile(f));
						if (si != null) {
							schemesInfo[si.Guid] = si;
						}
					} catch { loadFailed = true; }
				}
			}

			foreach (var kv in schemesInfo) {
				DbScheme dbScheme;
				Boolean replace;
				// A scheme missing from the database gets a new DbScheme and is always written.
				if (!dictDbSchemes.TryGetValue(kv.Key, out dbScheme)) {
					dbScheme = new DbScheme(session);
					replace = true;
				} else {
					// Matched rows leave the dictionary, so after the loop it holds only rows with
					// no scheme file.
					dictDbSchemes.Remove(kv.Key);
					// An existing row is rewritten only when the file has a Crc and it differs
					// from the stored one; a file without Crc never overwrites its row.
					replace = kv.Value.Crc.HasValue && !(kv.Value.Crc.Value == dbScheme.Crc);
				}

				if (replace) {
					// The SchemeInfo is saved into the row through a database-backed FileStore,
					// which fills or replaces the row's content.
					FileStore fsTo = FileStore.FromDatabase(dbScheme);
					kv.Value.Save(fsTo);
				}
			}

			// With onlySystemSchemes only the system folder was scanned, so non-system rows are
			// kept. Otherwise every row without a matching file is deleted. Nothing is deleted
			// when a file failed to load.
			if (removeExcessSchemeFromDb && !loadFailed) {
				DbScheme[] dbSchemes = null;
				if (onlySystemSchemes) {
					dbSchemes = dictDbSchemes.Values.Where(it => it.IsSystem).ToArray();
				} else {
					dbSchemes = dictDbSchemes.Values.ToArray();
				}

				// Rows are only marked deleted on the session; the caller's UnitOfWork must commit
				// for the deletions and saves to reach the database.
				if (dbSchemes.Length > 0) {
					foreach (var dbScheme in dbSchemes) {
						dbScheme.Delete();
					}
				}
			}
		}

		public static string GetArchiveTableName(SchemeInfo schemeInfo, ArchiveTypeEnum archiveType)
		{
			// Builds "Table_Scheme_G<32 hex digits>_<archive type>"; the "N" Guid format has no
			// hyphens or underscores, so TryParseArchiveTableName can split the name back into
			// exactly four parts.
			return String.Format("{0}_{1}_{2}_{3}", "Table", "Scheme", "G" + schemeInfo.Guid.ToString("N"), archiveType.ToString());
		}

		public static string GetArchiveTableName(Guid guid, ArchiveTypeEnum archiveType)
		{
			return String.Format("{0}_{1}_{2}_{3}", "Table", "Scheme", "G" + guid.ToString("N"), archiveType.ToString());
		}

		/// <summary>
		/// Needs a data layer derived from BaseDataLayer whose connection provider implements
		/// ISafeNameMaker; otherwise InvalidOperationException is thrown.
		/// </summary>
		public static List<PollDataTableInfo> GetAllPollDataTableInfo(Session session)
		{
			ISafeNameMaker sqlCorrector = ((BaseDataLayer)session.DataLayer).ConnectionProvider as ISafeNameMaker;
			if (sqlCorrector != null) {
				List<PollDataTableInfo> list = new List<PollDataTableInfo>();
				String origTableName = null;
				String safeTableName = null;

				// Every archive type except None is used, so each scheme row yields one table
				// entry per archive type.
				ArchiveTypeEnum[] archiveTypes = Enum.GetValues(typeof(ArchiveTypeEnum)).Cast<ArchiveTypeEnum>().Where(it => it != ArchiveTypeEnum.None).ToArray();

				foreach (DbScheme dbScheme in session.Query<DbScheme>()) {
					Guid schemeGuid = Guid.ParseExact(dbScheme.Guid, "D");
					foreach (ArchiveTypeEnum atEn in archiveTypes) {
						origTableName = GetArchiveTableName(schemeGuid, atEn);
						// The provider's safe name is stored next to the logical name so both
						// forms can be matched against real tables.
						safeTableName = sqlCorrector.ComposeSafeTableName(origTableName);
						list.Add(new SchemeArchiveTableInfo(origTableName, safeTableName, schemeGuid, atEn));
					}
				}

				return list;
			} else {
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Returns { Guid, ArchiveTypeEnum } as objects, or null for blank names or names not in
		/// the GetArchiveTableName form; e.g. "Table_Scheme_G" plus 32 hex digits plus "_Day"
		/// parses back to that Guid and ArchiveTypeEnum.Day.
		/// </summary>
		public static Object[] TryParseArchiveTableName(string tableName)
		{
			if (StringHelper.IsNullOrWhiteSpace(tableName)) {
				return null;
			}

			String[] parts = tableName.Split('_');
			if (parts.Length == 4 && parts[0] == "Table" && parts[1] == "Scheme" && parts[2].StartsWith("G")) {
				Guid guid = Guid.Empty;
				// The leading "G" is removed before parsing the Guid.
				if (Guid.TryParse(parts[2].Remove(0, 1), out guid)) {
					ArchiveTypeEnum arcType = ArchiveTypeEnum.None;
					if (Enum.TryParse<ArchiveTypeEnum>(parts[3], out arcType)) {
						return new object[] { guid, arcType };
					}
				}
			}

			return null;
		}

		public static List<MeasureSchemeParamInfo> LoadMeasureSchemeParams(DbMeasureScheme dbMeasureScheme, SchemeInfo scheme)
		{
			// Without node equipment the lookup uses EquipTypeCodeEnum.None; if that finds no
			// type, measure params cannot resolve and only rows bound to node equipment survive.
			EquipTypeInfo eti = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum?)dbMeasureScheme.NodeEquipId?.EquipId.EquipTypeId.Code ?? EquipTypeCodeEnum.None);

			DbMeasureSchemeParam[] params1 = dbMeasureScheme.Session.Query<DbMeasureSchemeParam>().Where(it => it.MeasureSchemeId == dbMeasureScheme).ToArray();

			List<MeasureSchemeParamInfo> list = new List<MeasureSchemeParamInfo>();
			SchemeParamInfo spi = null;
			SchemeChannelInfo sci = null;

			// Each stored row is matched to a SchemeParamInfo: rows without a channel use the
			// scheme-level params, others the param of the channel whose key equals the row's
			// channel key; rows that match nothing in the current scheme are skipped.
			foreach (DbMeasureSchemeParam param in params1) {
				if (param.SchemeChannelId == null) {
					if (!scheme.SchemeParams.TryGetValue((CommonParamEnum)param.CommonParam, out spi)) {
						continue;
					}
				} else {
					sci = scheme.Channels.FirstOrDefault(it => it.Key.Equals(SchemeChannelKey.FormOther(param.SchemeChannelId)));
					if (sci == null || !sci.SchemeParams.TryGetValue((CommonParamEnum)param.CommonParam, out spi)) {
						continue;
					}
				}

				MeasureParam archiveMp = null;
				MeasureParam currentMp = null;
				if (eti != null) {
					// Archive and current measure params are resolved by their stored names on the
					// equipment type; blank names leave them null.
					if (!StringHelper.IsNullOrWhiteSpace(param.ArchiveMeasureParam)) {
						archiveMp = eti.FindMeasureParam(param.ArchiveMeasureParam);
					}

					if (!StringHelper.IsNullOrWhiteSpace(param.CurrentMeasureParam)) {
						currentMp = eti.FindMeasureParam(param.CurrentMeasureParam);
					}
				}

				// A row is kept only if it resolved at least one measure param or is bound to node
				// equipment.
				if (archiveMp != null || currentMp != null || param.NodeEquipId != null) {
					list.Add(new MeasureSchemeParamInfo(spi, archiveMp, currentMp, param.NodeEquipId));
				}
			}

			return list;
		}

		/// <summary>
		/// True when any event definition is limited to winter or summer, meaning the caller must
		/// know the season.
		/// </summary>
		public static Boolean NeadSeasons(Dictionary<EquipEvent, SchemeEventDef> customEventDef)
		{
			return customEventDef.Any(it => it.Value.Using == EventUsingEnum.UseInWinter || it.Value.Using == EventUsingEnum.UseInSummer);
		}

		/// <summary>
		/// Season None disables the season test, so winter-only and summer-only events pass; NotUse
		/// always fails and any other usage value always passes.
		/// </summary>
		public static bool AllowUseEquipEvent(EventUsingEnum eventUsing, SeasonTypeEnum season = SeasonTypeEnum.None)
		{
			switch (eventUsing) {
			case EventUsingEnum.UseInWinter:
				if (season != SeasonTypeEnum.None && !season.HasFlag(SeasonTypeEnum.Winter)) {
					return false;
				}

				break;
			case EventUsingEnum.UseInSummer:
				if (season != SeasonTypeEnum.None && !season.HasFlag(SeasonTypeEnum.Summer)) {
					return false;
				}

				break;
			case EventUsingEnum.NotUse:
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the definition's own Events list when the event is defined and allowed in the
		/// season, otherwise a new empty list.
		/// </summary>
		public static List<SchemeEventMeaning> GetSchemeEventMeanings(EquipEvent equipEvent, Dictionary<EquipEvent, SchemeEventDef> schemeEventData, SeasonTypeEnum season = SeasonTypeEnum.None)
		{
			SchemeEventDef sevd;
			if (schemeEventData.TryGetValue(equipEvent, out sevd) && AllowUseEquipEvent(sevd.Using, season)) {
				return sevd.Events;
			}

			return new List<SchemeEventMeaning>();
		}

		/// <summary>
		/// Derives the scheme-level meanings of one equipment event from how its scope matches the
		/// scheme's bound params; results go into a HashSet, so repeats collapse as far as
		/// SchemeEventMeaning equality allows.
		/// </summary>
		public static SchemeEventMeaning[] GetBaseSchemeEventMeanings(EquipEvent equipEvent, List<MeasureSchemeParamInfo> measureSchemeParams)
		{
			HashSet<SchemeEventMeaning> eventMeanings = new HashSet<SchemeEventMeaning>();
			foreach (EquipEventMeaning meaning in equipEvent.Meanings) {
				switch (meaning.EquipEventScope.Type) {
				case CommonEventSourceTypeEnum.System: {
						switch (meaning.CommonEvent.EventGroupType) {
						case CommonEventGroupTypeEnum.Failure:
						case CommonEventGroupTypeEnum.Stop: {
								// A system-scope failure or stop needs exactly one scope channel;
								// it is attributed to a system type when a scheme-level param of
								// that system, present in the scheme's flags, reads a measure
								// param from that measure system.
								if (meaning.EquipEventScope.Channels.Count == 1) {
									foreach (var msp in measureSchemeParams) {
										SchemeInfo schemeInfo = msp.SchemeParam.Parent as SchemeInfo;
										if (schemeInfo != null) {
											SchemeSystemTypeEnum systemType = CommonParamHelper.GetSystemType(msp.SchemeParam.CommonParam, true);
											if (systemType != SchemeSystemTypeEnum.None && schemeInfo.SystemType.HasFlag(systemType)) {
												foreach (MeasureParam mp in msp.ArchiveAndCurrentParams) {
													if (mp.MeasureSystem != null && mp.MeasureSystem == meaning.EquipEventScope.Channels[0]) {
														eventMeanings.Add(new SchemeEventMeaning(meaning.CommonEvent, new SchemeEventScope(systemType)));
													}
												}
											}
										}
									}
								}

								break;
							}
						}

						break;
					}
				case CommonEventSourceTypeEnum.Equip: {
						switch (meaning.CommonEvent.EventGroupType) {
						case CommonEventGroupTypeEnum.Error:
						case CommonEventGroupTypeEnum.Reset:
						case CommonEventGroupTypeEnum.Diagnose:
						case CommonEventGroupTypeEnum.MinorFault: {
								// Equipment-wide error, reset, diagnose and minor-fault events get
								// a scope with no channel or system.
								eventMeanings.Add(new SchemeEventMeaning(meaning.CommonEvent, new SchemeEventScope()));
								break;
							}
						}

						break;
					}
				case CommonEventSourceTypeEnum.SubSystem:
				case CommonEventSourceTypeEnum.Channel: {
						// Holds the parameter kinds the event concerns; left empty for
						// OutOfSetPointDay, Shutdown and any group not listed, and an empty list
						// means every parameter kind matches below.
						List<CommonParamEnum> usedParamTypes = new List<CommonParamEnum>();

						switch (meaning.CommonEvent.EventGroupType) {
						case CommonEventGroupTypeEnum.Failure:
						case CommonEventGroupTypeEnum.Stop: {
								switch (meaning.CommonEvent.SensorType) {
								case SensorTypeEnum.Pressure:
									usedParamTypes.Add(CommonParamEnum.Pressure);
									usedParamTypes.Add(CommonParamEnum.PressureAverage);
									break;
								case SensorTypeEnum.Temperature:
									usedParamTypes.Add(CommonParamEnum.Temperature);
									usedParamTypes.Add(CommonParamEnum.TemperatureAverage);
									break;
								case SensorTypeEnum.ExpenseVolume:
									usedParamTypes.Add(CommonParamEnum.Weight);
									usedParamTypes.Add(CommonParamEnum.ExpenseWeight);
									usedParamTypes.Add(CommonParamEnum.Volume);
									usedParamTypes.Add(CommonParamEnum.ExpenseVolume);
									break;
								}

								break;
							}
						case CommonEventGroupTypeEnum.OutOfMeasuerRange:
						case CommonEventGroupTypeEnum.OutOfSetPoint:
						case CommonEventGroupTypeEnum.ReverseMoreDirect:
						case CommonEventGroupTypeEnum.Minus:
						case CommonEventGroupTypeEnum.InSetPoint: {
								switch (meaning.CommonEvent.MeasureParamType) {
								case CommonEventMeasureParamTypeEnum.Pressure:
									usedParamTypes.Add(CommonParamEnum.Pressure);
									usedParamTypes.Add(CommonParamEnum.PressureAverage);
									break;
								case CommonEventMeasureParamTypeEnum.Weight:
								case CommonEventMeasureParamTypeEnum.Volume:
								case CommonEventMeasureParamTypeEnum.ExpenseVolume:
								case CommonEventMeasureParamTypeEnum.ExpenseWeight:
									usedParamTypes.Add(CommonParamEnum.Weight);
									usedParamTypes.Add(CommonParamEnum.ExpenseWeight);
									usedParamTypes.Add(CommonParamEnum.Volume);
									usedParamTypes.Add(CommonParamEnum.ExpenseVolume);
									break;
								case CommonEventMeasureParamTypeEnum.Temperature:
									usedParamTypes.Add(CommonParamEnum.Temperature);
									usedParamTypes.Add(CommonParamEnum.TemperatureAverage);
									break;
								case CommonEventMeasureParamTypeEnum.ThermalEnergy:
									usedParamTypes.Add(CommonParamEnum.ThermalEnergy);
									break;
								}

								break;
							}
						case CommonEventGroupTypeEnum.OutOfSetPointDay: {
								break;
							}
						case CommonEventGroupTypeEnum.Shutdown: {
								break;
							}
						}

						//Для арх параметров
						if (meaning.EquipEventScope.MeasureParam != null) {
							foreach (var msp in measureSchemeParams) {
								if (msp.ArchiveAndCurrentParams.Contains(meaning.EquipEventScope.MeasureParam)) {
									// When the event names a single measure param, a channel param
									// that uses it yields a channel scope, and a scheme-level
									// param yields a system scope if its system type is None or
									// present in the scheme.
									if (msp.SchemeParam.Parent is SchemeChannelInfo channelInfo) {
										//Канал
										eventMeanings.Add(new SchemeEventMeaning(meaning.CommonEvent, new SchemeEventScope(channelInfo.Key)));
									} else if (msp.SchemeParam.Parent is SchemeInfo schemeInfo) {
										//Общий параметр
										SchemeSystemTypeEnum systemSchemeType = CommonParamHelper.GetSystemType(msp.SchemeParam.CommonParam, false);
										//systemSchemeType == SchemeSystemTypeEnum.None - показывать вне зависимости от системы,
										if (systemSchemeType == SchemeSystemTypeEnum.None || schemeInfo.SystemType.HasFlag(systemSchemeType)) {
											//систем СО, СВ, ГВС
											eventMeanings.Add(new SchemeEventMeaning(meaning.CommonEvent, new SchemeEventScope(systemSchemeType)));
										}
									}
								}
							}

							// Leaves the switch section, so events with a measure param never
							// reach the channel-count matching below.
							break;
						}

						//Для текущих и архивных параметров
						if (meaning.EquipEventScope.Channels.Count == 1) {
							//для 1 текущего или 1 системного параметра
							foreach (var msp in measureSchemeParams) {
								SchemeChannelInfo msi = msp.SchemeParam.Parent as SchemeChannelInfo;
								if (msi != null) {
									// One scope channel: each scheme channel whose param of a
									// matching kind reads from that equipment channel gets its own
									// channel-scoped meaning.
									if (usedParamTypes.Count == 0 || usedParamTypes.Contains(msp.SchemeParam.CommonParam.Type)) {
										//Канал
										foreach (MeasureParam mp in msp.ArchiveAndCurrentParams) {
											if (mp.MeasureChannel != null && mp.MeasureChannel == meaning.EquipEventScope.Channels[0]) {
												eventMeanings.Add(new SchemeEventMeaning(meaning.CommonEvent, new SchemeEventScope(msi.Key)));
											}
										}
									}
								}
							}
						} else if (meaning.EquipEventScope.Channels.Count == 2) {
							//для 2 текущих параметра - разница на 1 и 2 канале
							List<SchemeChannelInfo> msIs = new List<SchemeChannelInfo>();
							foreach (var msp in measureSchemeParams) {
								SchemeChannelInfo msi = msp.SchemeParam.Parent as SchemeChannelInfo;
								if (msi != null) {
									if (usedParamTypes.Count == 0 || usedParamTypes.Contains(msp.SchemeParam.CommonParam.Type)) {
										foreach (MeasureParam mp in msp.ArchiveAndCurrentParams) {
											if ((mp.MeasureChannel != null) && meaning.EquipEventScope.Channels.Contains(mp.MeasureChannel)) {
												if (!msIs.Contains(msi)) {
													msIs.Add(msi);
												}
											}
										}
									}
								}
							}

							// Two scope channels map to a system scope only when exactly two
							// scheme channels match, they share a system type, and one is Direct
							// and the other Reverse, e.g. an SO_in and SO_out pair.
							if (msIs.Count == 2 && msIs[0].SystemType == msIs[1].SystemType) {
								if (msIs.Any(it => it.Direction == SchemeChannelDirectionEnum.Direct)) {
									if (msIs.Any(it => it.Direction == SchemeChannelDirectionEnum.Reverse)) {
										eventMeanings.Add(new SchemeEventMeaning(meaning.CommonEvent, new SchemeEventScope(msIs[0].SystemType)));
									}
								}
							}
						}

						break;
					}
				}
			}

			return eventMeanings.ToArray();
		}

		/// <summary>
		/// Сообщения по агрегату, фильтрация по параметрам схемы
		/// </summary>
		public static EquipEventBitNumberGroupCollection Filter(EquipEventBitNumberGroupCollection groupDataCollection, Dictionary<EquipEvent, SchemeEventDef> schemeEventData, SeasonTypeEnum season = SeasonTypeEnum.None)
		{
			// Builds a parallel collection with the same groups but only the bits whose event has
			// a scheme definition allowed in the season; null groups are dropped, and a group with
			// no remaining bits is still added with an empty bit array.
			EquipEventBitNumberGroupCollection eebngcN = new EquipEventBitNumberGroupCollection();
			foreach (EquipEventBitNumberGroup gd in groupDataCollection.Groups) {
				if (gd != null) {
					BitNumberArray bnN = new BitNumberArray();
					foreach (int n in gd.BitNumbers.GetNumbers()) {
						EquipEvent ee;
						SchemeEventDef sevd;
						if (gd.EquipEventGroup.EquipEvents.TryGetValue(n, out ee)) {
							if (schemeEventData.TryGetValue(ee, out sevd)) {
								if (AllowUseEquipEvent(sevd.Using, season)) {
									bnN[n] = true;
								}
							}
						}
					}

					eebngcN.Groups.Add(new EquipEventBitNumberGroup(gd.EquipEventGroup, bnN));
				}
			}

			return eebngcN;
		}

		public static MeasureSchemeEventCollection GetActiveEvents(EquipEventBitNumberGroupCollection groupDataCollection, Dictionary<EquipEvent, SchemeEventDef> customEventDef, SeasonTypeEnum season = SeasonTypeEnum.None)
		{
			MeasureSchemeEventCollection msE = new MeasureSchemeEventCollection();
			// For every set bit that maps to an event, its allowed scheme meanings are appended in
			// bit order without removing repeats; unknown bits and undefined events add nothing.
			foreach (EquipEventBitNumberGroup gData in groupDataCollection.Groups) {
				if (gData != null) {
					foreach (int n in gData.BitNumbers.GetNumbers()) {
						EquipEvent ee;
						if (gData.EquipEventGroup.EquipEvents.TryGetValue(n, out ee)) {
							msE.Events.AddRange(GetSchemeEventMeanings(ee, customEventDef, season));
						}
					}
				}
			}

			return msE;
		}

		/// <summary>
		/// Collects the equipment channels used by the scheme's params, plus their measure systems
		/// and the measure system numbered equipSystemNumber, then returns the event groups of
		/// measure params that have no channel or use one of those channels.
		/// </summary>
		public static HashSet<EquipEventGroup> GetUsedEquipEventGroups(EquipTypeInfo equipTypeInfo, TableInfo tableInfo, int? equipSystemNumber, List<MeasureSchemeParamInfo> msParams, SchemeSystemTypeEnum filterSystemType = SchemeSystemTypeEnum.None)
		{
			HashSet<MeasureChannelBase> usedEquipChannels = new HashSet<MeasureChannelBase>();

			if (equipSystemNumber.HasValue) {
				MeasureSystem equipMeasureSystem = equipTypeInfo.MeasureSystems.FirstOrDefault(it => it.Number == equipSystemNumber.Value);
				if (equipMeasureSystem != null) {
					usedEquipChannels.Add(equipMeasureSystem);
				}
			}

			foreach (MeasureSchemeParamInfo param in msParams) {
				// With a filter, params whose system type is None or outside the filter flags are
				// ignored; filter None keeps all params.
				if (filterSystemType != SchemeSystemTypeEnum.None) {
					SchemeSystemTypeEnum st = param.SchemeParam.SystemType;
					if (st == SchemeSystemTypeEnum.None || !filterSystemType.HasFlag(st)) {
						continue;
					}
				}

				foreach (MeasureParam mp in param.ArchiveAndCurrentParams) {
					if (mp.Channel != null) {
						usedEquipChannels.Add(mp.Channel);
					}

					if (mp.Channel is MeasureChannel mc && mc.System != null) {
						usedEquipChannels.Add(mc.System);
					}
				}
			}

			HashSet<EquipEventGroup> groupValues = new HashSet<EquipEventGroup>();
			// With table info only measure params behind its fields are considered; without it,
			// every measure param of the equipment type is.
			foreach (MeasureParam mp in tableInfo != null ? tableInfo.Fields.Where(it => it.MeasureParam != null).Select(it => it.MeasureParam).ToArray() : equipTypeInfo.GetMeasureParams().ToArray()) {
				if (mp.EventGroup != null) {
					if (mp.Channel == null || usedEquipChannels.Contains(mp.Channel)) {
						groupValues.Add(mp.EventGroup);
					}
				}
			}

			return groupValues;
		}
		#endregion Make
	}
	#endregion SchemeHelper
}
