/*
 * Describes one meter type for the Modbus equipment layer. The constructor registers the device
 * settings, the measure system, the tariff and phase channels, the parameters, the status-word
 * event groups and three time-keyed archive tables. Settings read from the device are parsed into
 * Units2 to Units8, range-checked, and then drive the profile span and the value scaling. When
 * rows are presented, the settings-changed hook stores field lists in args.Objects under
 * "fieldsEnergy" and "fieldsForCopyDelta", and the per-row hooks read them back, so that hook must
 * run before the row hooks for a table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Parameter ids used here appear again in the constructor, in OnProcessEquipSettingResponses,
	/// OnDefineTable and OnMakePresentEquipSettingsChanged, so changing one means changing every
	/// place that uses it.
	/// </summary>
	public sealed class EquipTypeInfo_Mercury234 : EquipTypeInfoModbus
	{
		#region Archives
		// Архив профиля
		public const int Archive_Profile = 137198;
		// Суточный архив
		public const int Archive_Day = 137200;
		// Месячный архив
		public const int Archive_Month = 137202;
		#endregion

		#region Properties
		/// <summary>
		/// Integrating constants keyed by their Id, 0 to 5. OnMakePresentEquipSettingsChanged
		/// indexes this dictionary with Units5, and OnCheckEquipSettings flags any Units5 outside
		/// exactly this range.
		/// </summary>
		internal ReadOnlyDictionary<int, ElectricalConst> Consts
		{
			get;
			private set;
		}
		#endregion

		#region Ctor & init
		/// <summary>
		/// Order matters in this constructor. Consts must exist before the UnitCode5 option list is
		/// built from it. The measure system and channel groups must be registered before the
		/// parameters that refer to them. Each status-word parameter must be defined before
		/// MeasureParams looks it up by name to attach its event group.
		/// </summary>
		internal EquipTypeInfo_Mercury234(EquipTypeInfoSettings settings) : base(settings)
		{
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			this.DefaultPassword = "111111";

			// Cведения о возможных  интегрирующих константах.
			ElectricalConst[] elConsts = new ElectricalConst[]
			{
				new ElectricalConst(0, 5000, "5000 имп/квт*ч"),
				new ElectricalConst(1, 25000, "25000 имп/квт*ч"),
				new ElectricalConst(2, 1250, "1250 имп/квт*ч"),
				new ElectricalConst(3, 500, "500 имп/квт*ч"),
				new ElectricalConst(4, ZeroValue_1_000, "1000 имп/квт*ч"),
				new ElectricalConst(5, 250, "250 имп/квт*ч")
			};
			// ToDictionary throws on a duplicate key, so every Id in elConsts must be unique.
			this.Consts = new ReadOnlyDictionary<int, ElectricalConst>(elConsts.ToDictionary(c => c.Id));

			// Установки прибора.
			EquipSettingParam p;
			// The only version option offered is 9.0.0, which matches OnGetVersionGroup accepting
			// 9.0.0 and above.
			p = DefineSettings(new EquipSettingParam(137003, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			p.values.Add("9.0.0", "9.0.0 и больше");
			p = DefineSettings(new EquipSettingParam(137000, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));

			// The integration period in minutes is parsed into Units2. It is checked to lie in 1
			// to 60, used as the profile span, and used as a divisor in the profile scale factor.
			p = DefineSettings(new EquipSettingParam(137201, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Длительность периода интегрирования", EquipSettingParamValueTypeEnum.String));
			
			// Parsed into Units3; only 0 and 1 pass OnCheckEquipSettings.
			p = DefineSettings(new EquipSettingParam(137013, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Режим тарификатора", EquipSettingParamValueTypeEnum.List));
			p.values.Add("0", "многотарифный");
			p.values.Add("1", "однотарифный");

			// Parsed into Units4. A value of 1 makes OnMakePresentRowBegin replace all-ones
			// readings with zero.
			p = DefineSettings(new EquipSettingParam(137199, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Число направлений", EquipSettingParamValueTypeEnum.List));
			p.values.Add("0", "двунаправленный");
			p.values.Add("1", "однонаправленный");

			// Option keys are the Consts Ids as strings, "0" to "5", so the chosen key matches the
			// Units5 index used for scaling.
			p = DefineSettings(new EquipSettingParam(137012, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Постоянная счетчика", EquipSettingParamValueTypeEnum.List));
			foreach(KeyValuePair<int,ElectricalConst> pair in this.Consts)
				p.values.Add(pair.Key.ToString(), pair.Value.Caption);

			// Parsed into Units6 and Units7, together with the next line. Both must lie in 1 to
			// 65535 and are multiplied into the transformation factor.
			p = DefineSettings(new EquipSettingParam(137197, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
			p = DefineSettings(new EquipSettingParam(137196, EquipSettingParamPurposeEnum.Equip, null, "UnitCode7", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
			// Parsed into Units8. A value of 1 enables building the delta and total pairs and
			// copying a missing total from its delta.
			p = DefineSettings(new EquipSettingParam(137203, EquipSettingParamPurposeEnum.Equip, null, "UnitCode8", "Наличие расширенного архива", EquipSettingParamValueTypeEnum.List));
			p.DefaultValue = "0";
			p.values.Add("0", "нет");
			p.values.Add("1", "да");

			// Id 0 with purpose None means this and the next two settings are not among the ids
			// parsed from device responses. This one is read by its key and compared with the
			// string "1", so scaling by transformation ratios is on by default.
			p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
			p.DefaultValue = "1";
			p.values.Add("0", "нет");
			p.values.Add("1", "да");

			// Read as Units9 and Units10, together with the next setting. Any value of zero or
			// less counts as 1 in the transformation product.
			p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Пользовательский коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
			p.DefaultValue = "1";

			p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Пользовательский коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
			p.DefaultValue = "1";

			// Схемы учета.

			this.SchemeSystemType = SchemeSystemTypeEnum.ES;

			// Базовые параметры.
			DefineMeasureParam(new MeasureParam("Time", 137015, CommonParamEnum.DateTime));

			// Системы измерений.
			MeasureSystem ms_es = new MeasureSystem(1, string.Format("ЭС"));
			// The measure system must be registered before any parameter or channel bound to
			// ms_es.
			DefineMeasureSystem(ms_es);

			// Группы каналов измерений.
			MeasureChannelGroup mcg_tarif = new MeasureChannelGroup(1, "Тариф", MeasureChannelGroupFlagsEnum.None);
			// Tariff channels use group id 1 and phase channels use group id 3.
			DefineMeasureChannelGroup(mcg_tarif);

			MeasureChannelGroup mcg_phase = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
			DefineMeasureChannelGroup(mcg_phase);

			// Сумарные показатели.
			DefineMeasureParam(new MeasureParam(ms_es, "AплюсTсум", CommonParamEnum.ElectricEnergyActiveDirectSum));
			DefineMeasureParam(new MeasureParam(ms_es, "AминусTсум", CommonParamEnum.ElectricEnergyActiveReverseSum));
			DefineMeasureParam(new MeasureParam(ms_es, "RплюсTсум", CommonParamEnum.ElectricEnergyReactiveDirectSum));
			DefineMeasureParam(new MeasureParam(ms_es, "RминусTсум", CommonParamEnum.ElectricEnergyReactiveReverseSum));
			DefineMeasureParam(new MeasureParam(ms_es, "СС", CommonParamEnum.StatusWord));
			// Attaches an event group to the status-word parameter just defined. Its bit names
			// come from OnGetEquipEvents, which matches on the group name "СС".
			DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));

			// The current status word has its own register id and a hex string format. Its event
			// group uses BitNumberPlusOne, unlike the BitNumber style of "СС".
			DefineMeasureParam(new MeasureParam(ms_es, "ССтек", 137007, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["ССтек"], new EquipEventGroup("ССтек", BitNumberStyleEnum.BitNumberPlusOne));

			DefineMeasureParam(new MeasureParam(ms_es, "Pплюс", CommonParamEnum.ElectricPowerActiveDirectSum));
			DefineMeasureParam(new MeasureParam(ms_es, "Pминус", CommonParamEnum.ElectricPowerActiveReverseSum));
			DefineMeasureParam(new MeasureParam(ms_es, "Qплюс", CommonParamEnum.ElectricPowerReactiveDirectSum));
			DefineMeasureParam(new MeasureParam(ms_es, "Qминус", CommonParamEnum.ElectricPowerReactiveReverseSum));
			// Unlike the four directional power parameters above, the total P, Q, S and frequency
			// parameters carry a parameter id.
			DefineMeasureParam(new MeasureParam(ms_es, "P", 137070, CommonParamEnum.ElectricPowerActiveSum));
			DefineMeasureParam(new MeasureParam(ms_es, "Q", 137074, CommonParamEnum.ElectricPowerReactiveSum));
			DefineMeasureParam(new MeasureParam(ms_es, "S", 137078, CommonParamEnum.ElectricPowerFullSum));
			DefineMeasureParam(new MeasureParam(ms_es, "F", 137092, CommonParamEnum.ElectricFrequency));

			// Тарифы.
			for(int i = 1; i <= 4; i++)
			{
				// Creates tariff channels 1 to 4. Their parameter names, such as "AплюсT3",
				// together with the "Tсум" sums, are exactly the names OnDefineTable rebuilds from
				// tf_letter.
				MeasureChannel mcTarif = new MeasureChannel(mcg_tarif, i, string.Format("Тариф {0}", i), ms_es, SchemeChannelTypeEnum.ES_Tarif);
				DefineMeasureChannel(mcTarif);
				DefineMeasureParam(new MeasureParam(mcTarif, "AплюсT" + i.ToString(), CommonParamEnum.ElectricEnergyActiveDirect));
				DefineMeasureParam(new MeasureParam(mcTarif, "AминусT" + i.ToString(), CommonParamEnum.ElectricEnergyActiveReverse));
				DefineMeasureParam(new MeasureParam(mcTarif, "RплюсT" + i.ToString(), CommonParamEnum.ElectricEnergyReactiveDirect));
				DefineMeasureParam(new MeasureParam(mcTarif, "RминусT" + i.ToString(), CommonParamEnum.ElectricEnergyReactiveReverse));
			}

			// Фазы.
			int[] ac_active = new int[] { 137071, 137072, 137073 };
			int[] ac_reactive = new int[] { 137075, 137076, 137077 };
			int[] ac_full = new int[] { 137079, 137080, 137081 };
			int[] ac_I = new int[] { 137089, 137090, 137091 };
			int[] ac_U = new int[] { 137086, 137087, 137088 };
			// The per-phase id arrays are indexed by i - 1. For example, phase 2 gets P2 with
			// 137072, U2 with 137087 and I2 with 137090.
			for(int i = 1; i <= 3; i++)
			{
				MeasureChannel mcP3 = new MeasureChannel(mcg_phase, i, string.Format("Фаза {0}", i), ms_es, SchemeChannelTypeEnum.ES_Phase);
				DefineMeasureChannel(mcP3);
				DefineMeasureParam(new MeasureParam(mcP3, "P" + i.ToString(), ac_active[i - 1], CommonParamEnum.ElectricPowerActive));
				DefineMeasureParam(new MeasureParam(mcP3, "Q" + i.ToString(), ac_reactive[i - 1], CommonParamEnum.ElectricPowerReactive));
				DefineMeasureParam(new MeasureParam(mcP3, "S" + i.ToString(), ac_full[i - 1], CommonParamEnum.ElectricPowerFull));
				DefineMeasureParam(new MeasureParam(mcP3, "I" + i.ToString(), ac_I[i - 1], CommonParamEnum.ElectricAmperage));
				DefineMeasureParam(new MeasureParam(mcP3, "U" + i.ToString(), ac_U[i - 1], CommonParamEnum.ElectricVoltage));
			}

			// The profile table is registered with an empty span because its real span depends on
			// Units2 and is supplied per device by OnGetTableSpan.
			this.DefineTable(new TableInfo(Archive_Profile,
				TableKeyTypeEnum.Time,
				true,
				ArchiveTimeSpan.Empty,
				4096,
				0), null, "Profile");
			// The day and month archives get their spans from ArchiveTypeEnum instead of from
			// settings.
			this.DefineTable(new TableInfo(Archive_Day,
				TableKeyTypeEnum.Time,
				true,
				ArchiveTypeEnum.Day,
				137,
				0), null, null);
			this.DefineTable(new TableInfo(Archive_Month,
				TableKeyTypeEnum.Time,
				true,
				ArchiveTypeEnum.Month,
				36,
				0), null, null);
		}
		#endregion

		#region Table
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			// All three tables time their rows the same way, whatever tableInfo is passed.
			return TableRowTimeTypeEnum.StartNextInterval;
		}
		#endregion

		#region Define equip versions
		/// <summary>
		/// Возвращает группу версии прибора.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			// A null result from GetVersionParts falls through to -1, which OnCheckEquipSettings
			// reports as NoVersion.
			var ve = EquipTypeInfo.GetVersionParts(version, 1, 3);
			if(ve != null)
			{
				// Compares three numeric parts. For example, "9.1.2" becomes Version 9.1.2, which
				// is at least 9.0.0 and gives group 0, while "8.5.0" gives -1.
				if(new Version(ve[0], ve[1], ve[2]) >= Version.Parse("9.0.00"))
					return 0;
			}
			return -1;
		}
		#endregion

		#region Equip settings
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Each failed check ORs its flag into result, so several failures combine into one
			// returned value.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if(this.OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// A period of 0 is rejected here, and OnGetTableSpan also ignores a Units2 of 0 or
			// less.
			if(equipSettings.Units2 < 1 || equipSettings.Units2 > 60)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if(equipSettings.Units3 != 0 && equipSettings.Units3 != 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if(equipSettings.Units4 != 0 && equipSettings.Units4 != 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if(equipSettings.Units5 < 0 || equipSettings.Units5 > 5)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if(equipSettings.Units6 < 1 || equipSettings.Units6 > 65535)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if(equipSettings.Units7 < 1 || equipSettings.Units7 > 65535)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			if(equipSettings.Units8 < 0 || equipSettings.Units8 > 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Дополнительная обработка результатов считывания установок прибора из дополнительных регистров.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach(RequestDef response in responses)
			{
				// Only the first parsed value of each response is used.
				ResponseData rd = ResponseData.Parse(response);

				// Unknown ids are ignored. int.Parse throws FormatException on a non-numeric
				// value, which stops processing of the remaining responses.
				switch(response.ParamId)
				{
					case 137003:
						// The version is kept as a string through the indexer, and
						// OnGetVersionGroup and OnGetSoftwareVersion later read it.
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 137000:
						// The serial number goes to TempData and is not copied into any Units
						// field.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;
					case 137201:
						esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(rd.Values[0]);
						break;
					case 137013:
						esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(rd.Values[0]);
						break;
					case 137199:
						esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(rd.Values[0]);
						break;
					case 137012:
						esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(rd.Values[0]);
						break;
					case 137197:
						esProcessInfo.EquipSettingsInfo.Units6 = int.Parse(rd.Values[0]);
						break;
					case 137196:
						esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(rd.Values[0]);
						break;
					case 137203:
						esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(rd.Values[0]);
						break;
				}
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			// Returns the version string exactly as parsed from the device response.
			return equipSettingsInfo.Version;
		}
		#endregion

		#region  Таблицы
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// Only the three archive ids add fields. Any other table id gets none.
			switch(args.Table.ParamId)
			{
				// Профиль.
				case 137198:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Tинт", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
					// The status-word field is registered through DefineEventPair and tied to the
					// "СС" parameter, so its bits map to that event group.
					args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
					args.Fields.Add(new TableFieldInfo("Тариф", TableFieldDataType.UInt32));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pплюс"], "Pплюс", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pминус"], "Pминус", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qплюс"], "Qплюс", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qминус"], "Qминус", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					break;
				// Суточный и месячный архивы.
				case 137200:
				case 137202:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					// i = 0 builds the "сум" fields and 1 to 4 build the tariff fields. For
					// example, i = 2 gives the delta field "AплюсT2_итог" and the total field
					// "AплюсT2", which adds 8 fields per pass and 40 fields in all.
					for(int i = 0; i <= 4; i++)
					{
						string tf_letter = i == 0 ? "сум" : i.ToString();
						// The "_итог" suffix marks the DefineMakeDelta fields.
						// OnMakePresentEquipSettingsChanged pairs each one with the
						// DefineMakeTotal field of the same name without the suffix.
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["AплюсT" + tf_letter], "AплюсT" + tf_letter + "_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["AминусT" + tf_letter], "AминусT" + tf_letter + "_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["RплюсT" + tf_letter], "RплюсT" + tf_letter + "_итог", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);
						args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["RминусT" + tf_letter], "RминусT" + tf_letter + "_итог", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);

						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["AплюсT" + tf_letter], "AплюсT" + tf_letter, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["AминусT" + tf_letter], "AминусT" + tf_letter, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["RплюсT" + tf_letter], "RплюсT" + tf_letter, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["RминусT" + tf_letter], "RминусT" + tf_letter, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
					}
					break;
			}
		}

		protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
		{
			// Only an hourly archive request maps to the profile table. Every other span returns
			// null.
			if(archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
				return this.Tables[Archive_Profile];

			return null;
		}

		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			// All three null and id checks plus a positive Units2 must hold. Otherwise Empty is
			// returned, so a missing or zero period gives the profile no span.
			if(equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == Archive_Profile && equipSettingsInfo.Units2 > 0)
			{
				// A 60-minute period is expressed as one hour. Any other value is given as
				// minutes, so 30 becomes 0 h 30 min.
				if(equipSettingsInfo.Units2 == 60)
					return ArchiveTimeSpan.FromTimes(1, 0, 0);

				return ArchiveTimeSpan.FromTimes(0, equipSettingsInfo.Units2, 0);
			}

			return ArchiveTimeSpan.Empty;
		}
		#endregion

		#region  Опрос приборов
		internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
		{
			switch(args.Table.ParamId)
			{
				case 137198:
					// Units5 selects the integrating constant. For example, 0 selects 5000.
					ElectricalConst ec = this.Consts[args.EquipSettings.Units5];
					int interval = args.EquipSettings.Units2; // Длительность периода интегрирования, минут
					int tri = 1; // Коэффициент трансформации 
					// Transformation product example: with Units6 = 40, Units7 = 100, Units9 = 0
					// and Units10 = 2, tri = 40 * 100 * 1 * 2 = 8000. When the setting is not "1",
					// tri stays 1.
					if(args.EquipSettings["UsingTransformationRatio"] == "1")
						tri = args.EquipSettings.Units6 * args.EquipSettings.Units7 * (args.EquipSettings.Units9 > 0 ? args.EquipSettings.Units9 : 1) * (args.EquipSettings.Units10 > 0 ? args.EquipSettings.Units10 : 1);
					// The names starting with P or Q are the four profile power fields, Pплюс to
					// Qминус.
					PresentField[] fieldsEnergy = args.Fields.Values.Where(
						c => c.Field.Name.StartsWith("P") 
						|| c.Field.Name.StartsWith("Q")).ToArray();
					foreach(PresentField presentField in fieldsEnergy)
						presentField.Settings = new TableFieldSettings(presentField.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, ((60 * tri) / (ec.Value * 2 * interval))));
					// Stored for OnMakePresentRowBegin, which casts this entry back to
					// PresentField[].
					args.Objects["fieldsEnergy"] = fieldsEnergy;
					break;
				case 137200:
				case 137202: // Месячный архив
					// tri and fieldsEnergy were declared in the profile section. C# switch
					// sections share one scope, so here they are only reassigned.
					tri = 1; // Коэффициент трансформации
					if(args.EquipSettings["UsingTransformationRatio"] == "1")
						tri = args.EquipSettings.Units6 * args.EquipSettings.Units7 * (args.EquipSettings.Units9 > 0 ? args.EquipSettings.Units9 : 1) * (args.EquipSettings.Units10 > 0 ? args.EquipSettings.Units10 : 1);
					// The names starting with A or R cover both the "_итог" delta fields and the
					// total fields, 40 in all.
					fieldsEnergy = args.Fields.Values.Where(
						c => c.Field.Name.StartsWith("A")
						|| c.Field.Name.StartsWith("R")).ToArray();
					foreach(PresentField presentField in fieldsEnergy)
						presentField.Settings = new TableFieldSettings(presentField.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, (0.001 * tri)));
					args.Objects["fieldsEnergy"] = fieldsEnergy;
					// Pairs are built only when the extended archive flag is 1. Otherwise null is
					// stored, and OnMakePresentRowEnd then does nothing.
					if(args.EquipSettings.Units8 == 1)
					{
						// Заполним поля дельты от значений итогов
						string[] fla = new string[] { "AплюсT", "AминусT", "RплюсT", "RминусT" };
						string letter;
						List<Tuple<PresentField, PresentField>> tuples = new List<Tuple<PresentField, PresentField>>();
						for(int ctarif = 0; ctarif <= 4; ctarif++)
						{
							letter = ctarif == 0 ? "сум" : ctarif.ToString();
							foreach(string fl in fla)
							{
								// A pair is added only when both the delta field and the total
								// field are present in this table.
								if(args.Fields.TryGetValue(fl + letter + "_итог", out PresentField pf_delta) && args.Fields.TryGetValue(fl + letter, out PresentField pf_total))
									tuples.Add(new Tuple<PresentField, PresentField>(pf_delta, pf_total));
							}
						}
						args.Objects["fieldsForCopyDelta"] = tuples;
					}
					else
						args.Objects["fieldsForCopyDelta"] = null;
					break;
			}
		}

		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			// For a unidirectional meter, an energy value of all ones in its register width is
			// replaced by zero before the row is used.
			if(args.EquipSettings.Units4 == 1) // Признак однонаправленного прибора
			{
				// This relies on OnMakePresentEquipSettingsChanged having stored "fieldsEnergy"
				// for this table first.
				PresentField[] fieldsEnergy = (PresentField[])args.Objects["fieldsEnergy"];
				uint nv;
				// Day and month archive values are compared with the 32-bit maximum. Profile
				// values are compared with the 16-bit maximum, 65535.
				if(args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day] || args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
					nv = uint.MaxValue; // 4294967295
				else // Профиль
					nv = 65535;
				foreach(PresentField field in fieldsEnergy)
				{
					// Null values are skipped, and only an exact match with nv is cleared.
					if(field.Value != null && Convert.ToUInt32(field.Value) == nv)
						field.Value = Convert.ToUInt32(0);
				}
			}
		}

		internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
		{
			// This runs only for the extended archive and only when the settings-changed hook
			// stored the pair list.
			if(args.EquipSettings.Units8 != 1 || !args.Objects.TryGetValue("fieldsForCopyDelta", out object tuplesObj))
				return;
			List<Tuple<PresentField, PresentField>> tuples = tuplesObj as List<Tuple<PresentField, PresentField>>;
			if(tuples != null)
			{
				foreach(Tuple<PresentField, PresentField> tuple in tuples)
				{
					// A total that already has a value is kept. Only an empty total takes its
					// delta's value.
					if(tuple.Item1.Value != null && tuple.Item2.Value == null)
						tuple.Item2.Value = tuple.Item1.Value; 
				}
			}
		}
		#endregion

		#region  Техсобытия. 
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// Groups whose names do not start with "СС" get no events.
			if(!args.EquipEventGroup.Name.StartsWith("СС"))
				return;

			if(args.EquipEventGroup.Name == "СС")
			{
				// The arguments are bit numbers, and the group's BitNumberStyle set in the
				// constructor governs how they are numbered. Bits 4 to 6 have no event here.
				args.DefineEquipEvent(0, "Флаг переполнения массива срезов");
				args.DefineEquipEvent(1, "Флаг неполного среза");
				args.DefineEquipEvent(2, "Флаг выполнения инициализации памяти");
				args.DefineEquipEvent(3, "Признак зимнего времени");
				args.DefineEquipEvent(7, "Недостоверный срез");
			}
			else if(args.EquipEventGroup.Name == "ССтек")
			{
				// Bits 7 and 42 to 45 have no event in this group.
				args.DefineEquipEvent(0, "Низкое напряжение батареи");
				args.DefineEquipEvent(1, "Нарушено функ-е памяти №2");
				args.DefineEquipEvent(2, "Нарушено функ-е UART1");
				args.DefineEquipEvent(3, "Нарушено функ-е ADS");
				args.DefineEquipEvent(4, "Ошибка обмена с памятью №1");
				args.DefineEquipEvent(5, "Нарушено функ-е RTC");
				args.DefineEquipEvent(6, "Нарушено функ-е памяти №3");
				args.DefineEquipEvent(8, "Ошибка КС программы");
				args.DefineEquipEvent(9, "Ошибка КС массива калибровочных коэфф. в Flash MSP430");
				args.DefineEquipEvent(10, "Ошибка КС массива регистров накопленной энергии");
				args.DefineEquipEvent(11, "Ошибка КС адреса прибора");
				args.DefineEquipEvent(12, "Ошибка КС серийного номера");
				args.DefineEquipEvent(13, "Ошибка КС пароля");
				args.DefineEquipEvent(14, "Ошибка КС массива варианта исполнения счетчика");
				args.DefineEquipEvent(15, "Ошибка КС байта тарификатора");
				args.DefineEquipEvent(16, "Ошибка КС байта управления нагрузкой");
				args.DefineEquipEvent(17, "Ошибка КС лимита мощности");
				args.DefineEquipEvent(18, "Ошибка КС лимита энергии");
				args.DefineEquipEvent(19, "Ошибка КС байта параметров UARTа");
				args.DefineEquipEvent(20, "Ошибка КС параметров индикации(по тарифам)");
				args.DefineEquipEvent(21, "Ошибка КС параметров индикации(по периодам)");
				args.DefineEquipEvent(22, "Ошибка КС множителя тайм-аута");
				args.DefineEquipEvent(23, "Ошибка КС байта программируемых флагов");
				args.DefineEquipEvent(24, "Ошибка КС массива праздничных дней");
				args.DefineEquipEvent(25, "Ошибка КС массива тарифного расписания");
				args.DefineEquipEvent(26, "Ошибка КС массива таймера");
				args.DefineEquipEvent(27, "Ошибка КС массива сезонных переходов");
				args.DefineEquipEvent(28, "Ошибка КС массива местоположения прибора");
				args.DefineEquipEvent(29, "Ошибка КС массива коэффициентов трансформации");
				args.DefineEquipEvent(30, "Ошибка КС массива регистров накопления по периодам времени");
				args.DefineEquipEvent(31, "Ошибка КС параметров среза");
				args.DefineEquipEvent(32, "Ошибка КС регистров среза");
				args.DefineEquipEvent(33, "Ошибка КС указателей журнала событий");
				args.DefineEquipEvent(34, "Ошибка КС записи журнала событий");
				args.DefineEquipEvent(35, "Ошибка КС регистра учета технических потерь");
				args.DefineEquipEvent(36, "Ошибка КС мощностей технических потерь");
				args.DefineEquipEvent(37, "Ошибка КС массива регистров накопленной энергии потерь");
				args.DefineEquipEvent(38, "Ошибка КС регистров энергии пофазного учета");
				args.DefineEquipEvent(39, "Флаг поступления широковещательного сообщения");
				args.DefineEquipEvent(40, "Ошибка КС указателей журнала ПКЭ");
				args.DefineEquipEvent(41, "Ошибка КС записи журнала ПКЭ");
				args.DefineEquipEvent(46, "Флаг выполнения процедуры коррекции времени");
				args.DefineEquipEvent(47, "Напряжение батареи менее 2,65 В");
			}
		}
		#endregion

		#region Адрес прибора
		/// <summary>
		/// Проверяет, является ли строка десятичным представлением допустимого адреса прибора.
		/// </summary>
		public override bool ValidateBusAddress(string busAddress)
		{
			// Accepts a decimal string and passes it to the integer overload. Because the &&
			// short-circuits, null, empty or non-numeric input returns false without calling that
			// overload.
			return Int32.TryParse(busAddress, out int val) && ValidateBusAddress(val);
		}
		#endregion
	}
}
