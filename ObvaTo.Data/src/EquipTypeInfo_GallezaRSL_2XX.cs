/*
 * Describes one device type to the surrounding framework. The constructor registers capabilities,
 * connection types, register gaps, readable settings, measured parameters, event groups and
 * archive tables, and the overridden hooks fill in details on request.
 * OnProcessEquipSettingResponses stores the setting values read from the device.
 * OnCheckEquipSettings and OnGetVersionGroup then judge those values, and OnGetTableSpan reads the
 * stored UnitCode2 to choose the journal spacing. OnDefineTable and OnGetEquipEvents look up
 * parameters and event groups by the names given in the constructor, and setting and table ids
 * recur across methods, so names and ids must stay in step everywhere.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Тип УСПД Galleza Rsl.
	/// </summary>
	public sealed class EquipTypeInfo_GallezaRSL_2XX: EquipTypeInfoGallezaModbus
	{
		#region Construction

		/// <summary>
		/// Builds the whole description in one pass and in a fixed order: settings, measured
		/// parameters, event groups, then tables. Event groups look up parameters by name and some
		/// tables refer to tables defined before them, so reordering these blocks breaks the
		/// lookups.
		/// </summary>
		internal EquipTypeInfo_GallezaRSL_2XX(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// The flags are OR-ed, so the type offers both current parameters and archives at
			// once.
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			// Name of the driver library the framework uses for this type; it is a plain file name
			// with no path.
			this.DriverFileName = "Rslc.dll";
			// ASDV is registered for every connection case, while Ethernet_TFTP is registered only
			// with the AsAlone case.
			this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			this.SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
			// Together with DataBufferSize these are plain settings passed up to the base type,
			// and their effect is defined there.
			this.AllowProtocolMerge = true;
			this.DataBufferSize = 80;

			// Each array holds parameter ids indexed by channelNo - 1, so channel 1 takes element
			// 0; for example, h_Current[0] is 42910 for Hср1.
			int[] h_Current = new int[] { 42910, 42926 };
			int[] q_Current = new int[] { 42915, 42931 };
			int[] V_Plus = new int[] { 42879, 42882 };
			int[] TS_State = new int[] { 42880, 42883 };

			// Maps the keys 3 and 4 to lists of ranges that the base type treats as not existing.
			// Single-value entries such as (92, 92) show that one id is written with equal bounds.
			// Each list is in ascending order with no overlaps, so a new gap should be inserted in
			// sequence.
			this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
			{
				{
					3, new Range<int>[]
					{
						new Range<int>(1, 5),
						new Range<int>(65, 70),
						new Range<int>(92, 92),
						new Range<int>(96, 106),
						new Range<int>(110, 112),
						new Range<int>(116, 118),
						new Range<int>(122, 144),
						new Range<int>(153, 153),
						new Range<int>(163, 164),
						new Range<int>(170, 171),
						new Range<int>(180, 180),
						new Range<int>(190, 191),
						new Range<int>(197, 198),
						new Range<int>(213, 213),
						new Range<int>(216, 217),
						new Range<int>(226, 227),
						new Range<int>(230, 231),
						new Range<int>(240, 241),
						new Range<int>(244, 245),
						new Range<int>(254, 255),
						new Range<int>(258, 259),
						new Range<int>(268, 269),
						new Range<int>(272, 273),
						new Range<int>(282, 283),
						new Range<int>(286, 287),
						new Range<int>(296, 297),
						new Range<int>(300, 301),
						new Range<int>(310, 311),
						new Range<int>(314, 315),
						new Range<int>(324, 333),
						new Range<int>(344, 344),
						new Range<int>(350, 356),
						new Range<int>(359, 16383),
						new Range<int>(16385, 16387),
						new Range<int>(16397, 16416),
						new Range<int>(16418, 16418),
						new Range<int>(16424, 16436),
						new Range<int>(16438, 16438),
						new Range<int>(16444, 16456),
						new Range<int>(16459, 16460),
						new Range<int>(16463, 16464),
						new Range<int>(16467, 16468),
						new Range<int>(16471, 16472),
						new Range<int>(16475, 16476),
						new Range<int>(16479, 16480),
						new Range<int>(16483, 16484),
						new Range<int>(16487, 16500),
						new Range<int>(16502, 16502),
						new Range<int>(16504, 33051),
						new Range<int>(33058, 33059),
						new Range<int>(33062, 33069),
						new Range<int>(33078, 33091),
						new Range<int>(33096, 33101),
						new Range<int>(33118, 33155),
						new Range<int>(33160, 33165),
						new Range<int>(33182, 33219),
						new Range<int>(33236, 33243),
						new Range<int>(33260, 33267),
						new Range<int>(33284, 33291),
						new Range<int>(33308, 33315),
						new Range<int>(33332, 33339),
						new Range<int>(33356, 33363),
						new Range<int>(33380, 33387),
						new Range<int>(33404, 33411),
						new Range<int>(33416, 33419),
						new Range<int>(33436, 49151),
						new Range<int>(49270, 49273),
						new Range<int>(49280, 49285),
						new Range<int>(49292, 49297),
						new Range<int>(49304, 49309),
						new Range<int>(49316, 49321),
						new Range<int>(49328, 49333),
						new Range<int>(49340, 49345),
						new Range<int>(49352, 49357),
						new Range<int>(49364, 49369),
						new Range<int>(49376, 49381),
						new Range<int>(49388, 49393),
						new Range<int>(49400, 49405),
						new Range<int>(49412, 49469),
						new Range<int>(49492, 49493),
						new Range<int>(49496, 49497),
						new Range<int>(49518, 49525),
						new Range<int>(49548, 49549),
						new Range<int>(49552, 49553),
						new Range<int>(49574, 49837),
						new Range<int>(49840, 49845),
						new Range<int>(49848, 49853),
						new Range<int>(49856, 49861),
						new Range<int>(49864, 49869),
						new Range<int>(49872, 49877),
						new Range<int>(49880, 49885),
						new Range<int>(49888, 49893),
						new Range<int>(49896, 49901),
						new Range<int>(49916, 49929),
						new Range<int>(49952, 49975),
					}
				},
				{
					4, new Range<int>[]
					{
						new Range<int>(22, 30),
						new Range<int>(35, 39),
						new Range<int>(41, 41),
						new Range<int>(45, 49),
						new Range<int>(53, 61),
						new Range<int>(65, 16393),
						new Range<int>(16401, 16402),
						new Range<int>(16419, 32767),
						new Range<int>(32770, 32787),
						new Range<int>(32792, 32803),
						new Range<int>(32808, 49151),
						new Range<int>(49188, 49191),
						new Range<int>(49198, 49203),
						new Range<int>(49210, 49253),
						new Range<int>(49258, 49259),
						new Range<int>(49262, 49265),
						new Range<int>(49268, 49285),
						new Range<int>(49302, 49317),
						new Range<int>(49322, 49323),
						new Range<int>(49326, 49329),
						new Range<int>(49332, 49349),
						new Range<int>(49366, 49381),
					}
				}
			});

			//***********************
			// Настроечные параметры
			//***********************
			EquipSettingParam version = DefineSettings(new EquipSettingParam(42000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			// Only one version is offered. Its stored key is the full device string, and its label
			// covers third parts 02 and 06, the two values OnGetVersionGroup accepts.
			version.values.Add("GALLEZA 76.17.06.00", "76.17.02/06.xx");

			// Has no value list, so any text read from the device is accepted; the response
			// handler puts it in TempData rather than in the checked settings.
			DefineSettings(new EquipSettingParam(42299, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			// List keys are the raw codes "0".."5" as strings, and the response handler stores the
			// device value in the same string form, so a code only gets a label when the text
			// matches exactly.
			EquipSettingParam unitCode1 = DefineSettings(new EquipSettingParam(42253, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
			unitCode1.values.Add("0", "м3/с");
			unitCode1.values.Add("1", "м3/мин");
			unitCode1.values.Add("2", "м3/ч");
			unitCode1.values.Add("3", "л/с");
			unitCode1.values.Add("4", "л/мин");
			unitCode1.values.Add("5", "л/ч");

			// These 21 codes must match the switch in OnGetTableSpan one for one; a code added
			// here but not there leaves the journal without a span.
			EquipSettingParam unitCode2 = DefineSettings(new EquipSettingParam(42080, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
			unitCode2.values.Add("0", "5 сек");
			unitCode2.values.Add("1", "10 сек");
			unitCode2.values.Add("2", "15 сек");
			unitCode2.values.Add("3", "20 сек");
			unitCode2.values.Add("4", "30 сек");
			unitCode2.values.Add("5", "1 мин");
			unitCode2.values.Add("6", "2 мин");
			unitCode2.values.Add("7", "5 мин");
			unitCode2.values.Add("8", "6 мин");
			unitCode2.values.Add("9", "10 мин");
			unitCode2.values.Add("10", "15 мин");
			unitCode2.values.Add("11", "20 мин");
			unitCode2.values.Add("12", "30 мин");
			unitCode2.values.Add("13", "1 час");
			unitCode2.values.Add("14", "2 часа");
			unitCode2.values.Add("15", "3 часа");
			unitCode2.values.Add("16", "4 часа");
			unitCode2.values.Add("17", "6 часов");
			unitCode2.values.Add("18", "8 часов");
			unitCode2.values.Add("19", "12 часов");
			unitCode2.values.Add("20", "24 часа");

			// Only two volume unit codes are known, "0" and "1".
			EquipSettingParam unitCode3 = DefineSettings(new EquipSettingParam(42254, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
			unitCode3.values.Add("0", "м3");
			unitCode3.values.Add("1", "л");

			//*************
			// Измерения
			//*************

			// Показывать каналы тех систем, которые указаны в качестве поддерживаемых типом оборудования.
			this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Level | SchemeSystemTypeEnum.STV;

			// Параметры общих дат и времени опроса.
			{
				// Time - Время
				this.DefineMeasureParam(new MeasureParam("Time", 42944, CommonParamEnum.DateTime));
			}

			// Параметры измерительной системы.
			{
				// The system is defined before the parameters that take ms as their owner.
				MeasureSystem ms = new MeasureSystem(1, "ИС");
				this.DefineMeasureSystem(ms);

				// "НСпериф" - периферия, справочник EquipEventGroups
				this.DefineMeasureParam(new MeasureParam(ms, "НСпериф", CommonParamEnum.StatusWord));

				// "Отказы" - отказы, справочник EquipEventGroups
				this.DefineMeasureParam(new MeasureParam(ms, "Отказы", 42855, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			}

			// Параметры подсистем
			MeasureChannelGroup mc_group = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
			// The group is registered before the channels built on it in the loop below.
			this.DefineMeasureChannelGroup(mc_group);
			{
				// Категории каналов: В, ТС, У, Гвс_под, Гвс_отб, Под
				for (int channelNo = 1; channelNo <= 1; channelNo++)
				{
					// The listed scheme channel types are the kinds this one channel may be
					// assigned to, and they match the system types allowed in SchemeSystemType
					// above.
					MeasureChannel mc = new MeasureChannel(mc_group, channelNo, string.Format("Канал {0}", channelNo),
						SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);

					// Parameter names below are built as prefix plus channel number, such as "НС1"
					// or "Hср1". OnDefineTable and the event group setup rebuild the same names,
					// so a changed prefix must be changed in all three places.
					this.DefineMeasureChannel(mc);

					// "Н2", ... "Н8" - событиями, Н1...Нn - справочник EquipEventGroups
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("НС", channelNo.ToString()), V_Plus[channelNo - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));

					// "Tпр2", ... "Tпр8" - "ВсегоВремя"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Tпр", channelNo.ToString()), CommonParamEnum.TimeIdleChannel));

					// "Hмин2", ... "Hмин8" - "Нмин"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Hмин", channelNo.ToString()), CommonParamEnum.LevelMin));

					// "Hмакс2", ... "Hмакс8" - "Нмакс"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Hмакс", channelNo.ToString()), CommonParamEnum.LevelMax));

					// "Hср2", ... "Hср8" - "Н2ср"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Hср", channelNo.ToString()), h_Current[channelNo - 1], CommonParamEnum.Level));

					// "Qмин2", ... "Qмин8" - "РасхТМин"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Qмин", channelNo.ToString()), CommonParamEnum.ExpenseVolumeMin));

					// "Qмакс2", ... "Qмакс8" - "РасхТМакс"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Qмакс", channelNo.ToString()), CommonParamEnum.ExpenseVolumeMax));

					// "Qср2", ... "Qср8" - "РасхТСр"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Qср", channelNo.ToString()), q_Current[channelNo - 1], CommonParamEnum.ExpenseVolume));

					// "Vплюс2", ... "Vплюс8" - "РасхНарТ"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Vплюс", channelNo.ToString()), TS_State[channelNo - 1], CommonParamEnum.Volume));

					// "Vмин2", ... "Vмин8" - "Vмин"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Vмин", channelNo.ToString()), CommonParamEnum.VolumeInTankMin));

					// "Vмакс2", ... "Vмакс8" - "Vмакс"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Vмакс", channelNo.ToString()), CommonParamEnum.VolumeInTankMax));

					// "Vср2", ... "Vср8" - "Vср"
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Vср", channelNo.ToString()), CommonParamEnum.VolumeInTank));

					// "Cмин2", ... "Cмин8" - нет такого параметра в уссд
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Cмин", channelNo.ToString())));

					// "Cмакс2", ... "Cмакс8" - тоже нет
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Cмакс", channelNo.ToString())));

					// "Cср2", ... "Cср8" - тоже нет
					this.DefineMeasureParam(new MeasureParam(mc, string.Concat("Cср", channelNo.ToString())));
				}
			}

			//**************************
			// События
			//**************************
			this.DefineEquipEventGroup(this.MeasureParams["НСпериф"], new EquipEventGroup("НСпериф", BitNumberStyleEnum.BitNumberPlusOne));
			// The group name matches the name tested in OnGetEquipEvents, which is how the bit
			// texts get attached to this status word.
			this.DefineEquipEventGroup(this.MeasureParams["Отказы"], new EquipEventGroup("Отказы", BitNumberStyleEnum.BitNumberPlusOne));
			// Uses the name "НС1" built in the channel loop; any other channel count would need
			// matching groups here.
			this.DefineEquipEventGroup(this.MeasureParams["НС1"], new EquipEventGroup("НС1", BitNumberStyleEnum.BitNumberPlusOne));

			//******************
			// Архивы
			//******************
			this.DefineTable(new TableInfo(42945, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 80));
			// The day and month tables pass Tables[42945] as a second argument, so the hour table
			// must already be defined by the line above or the lookup fails.
			this.DefineTable(new TableInfo(42946, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 80), this.Tables[42945]);
			this.DefineTable(new TableInfo(42947, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 80), this.Tables[42945]);
			// The journal is created with an empty span here, and its real spacing comes later
			// from OnGetTableSpan using UnitCode2.
			this.DefineTable(new TableInfo(42948, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 6000, 128));
			this.DefineTable(new TableInfo(42952, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 10));
			// Refers to table 42952, which is why 42952 is defined on the line before it despite
			// its higher id.
			this.DefineTable(new TableInfo(42949, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 10), this.Tables[42952]);
			// These index-keyed tables get no fields from OnDefineTable, which only handles 42945
			// to 42948.
			this.DefineTable(new TableInfo(42951, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 60, 10));
			this.DefineTable(new TableInfo(42953, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 5));
			this.DefineTable(new TableInfo(42954, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 0));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Возвращает номер группы версий <paramref name="version"/>, или <c>-1</c>, если неизвестная версия.
		/// </summary>
		/// <param name="version">Версия.</param>
		/// <returns>Результат.</returns>
		protected override int OnGetVersionGroup(string version)
		{
			// Splits the version text into numeric parts. A null result means the text could not
			// be parsed, and the method then falls through to -1.
			List<int> verParts = EquipTypeInfo.GetVersionParts(version, 2, 4);
			if (verParts != null)
			{
				// Only family 76.17 is known. For example, parts 76, 17, 6 give group 0, and parts
				// 76, 17, 5 reach the final return and give -1.
				if (verParts[0] == 76 && verParts[1] == 17)
				{
					if (verParts[2] == 2 || verParts[2] == 6)
						return 0;
				}
			}

			// -1 is the unknown-version marker that OnCheckEquipSettings compares against.
			return -1;
		}


		/// <summary>
		/// Проверяет настройки оборудования. Происходит когда оборудование связано с прибором и они синхронизированы.
		/// </summary>
		/// <param name="equipSettings">Настройки оборудования.</param>
		/// <param name="checkReason">Причина по которой запущен метод.</param>
		/// <returns>Результат проверки, это флаги, их комбинация.</returns>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Flags are combined with OR, so an unknown version and missing settings can both be
			// reported in one result.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// Неизвестная версия?
			if (this.OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// Проверяем прочие настройки
			if (equipSettings["UnitCode1"] == null ||
				equipSettings["UnitCode2"] == null ||
				equipSettings["UnitCode3"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;
            // SerialNumber is not checked, since the response handler keeps it in TempData and not
            // among these settings.
            return result;
		}

		/// <summary>
		/// Обрабатывает ответы от оборудования на запросы настроек оборудования. Этот метод вызывается когда считаны ответы по запросу настроек.
		/// Происходит когда оборудование связано с прибором и они синхронизированы.
		/// </summary>
		/// <param name="esProcessInfo">Информация о выполненной обработке настроек оборудования.</param>
		/// <param name="responses">Ответы на запросы настроек.</param>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Every response is parsed, but only the five setting ids defined in the constructor
			// are stored; other ids are read and ignored.
			foreach (RequestDef resp in responses)
			{
				// Only the first parsed value, Values[0], of each response is used below.
				ResponseData rd = ResponseData.Parse(resp);
				switch (resp.ParamId)
				{
					// The case ids must equal the ids given to DefineSettings, otherwise a value
					// read from the device never reaches its setting.
					case 42000:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;

					case 42299:
						// Goes into TempData instead of the settings indexer, so it takes no part
						// in the null checks of OnCheckEquipSettings.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;

					case 42253:
						// Stored as the raw code; OnCheckEquipSettings only tests that it is
						// present, not that it is one of the listed codes.
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
						break;

					case 42080:
						// This code is what OnGetTableSpan later switches on to choose the journal
						// spacing.
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
						break;

					case 42254:
						esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// Обрабатывает "Define Table" - событие определения формы архива.
		/// </summary>
		/// <param name="args">Аргументы.</param>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// Only the hour, day, month and journal tables get a layout here; every other table id
			// leaves args unchanged.
			switch (args.Table.ParamId)
			{
				// Архивы: 42945 - Часовой, 42946 - Суточный, 42947 - Месячный.
				case 42945:
				case 42946:
				// The three periodic archives share one layout: time, the two device-wide status
				// words, then the channel status word, idle time, level, flow and Vплюс volume.
				case 42947:


					// Время.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// События.
					args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСпериф"], "НСпериф", TableFieldDataType.UInt32));
					// Parameter names passed to MeasureParams must match those defined in the
					// constructor exactly, including the Cyrillic letters.
					args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));

					// От каждого канала.
					for (int channelNo = 1; channelNo <= 1; channelNo++)
					{

						// Каждое событие нс должно быть в архиве.
						args.DefineEventPair(
							new TableFieldInfo(this.MeasureParams[string.Concat("НС", channelNo.ToString())], string.Concat("НС", channelNo.ToString()), TableFieldDataType.UInt32));

						//
						// Всег позволяет использовать архивы с интервалом записи 5, 10, 20, и даже 30 сек, потому что только простое суммирование показаний разных
						// интервалов друг с другом дает корректный результат.
						//
						args.DefineMakeTotal(
							new TableFieldInfo(this.MeasureParams[string.Concat("Tпр", channelNo.ToString())], string.Concat("Tпр", channelNo.ToString()),
								MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double));
						//
						// Это минимальное/максимальное за интервал.
						// По ним не делается Всег и обороты при переполнении.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Hмин", channelNo.ToString())], string.Concat("Hмин", channelNo.ToString()), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						// Level minimum and maximum are added as plain double fields in metres,
						// with no totals.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Hмакс", channelNo.ToString())], string.Concat("Hмакс", channelNo.ToString()), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));

						//
						// А Hср по ним сделать нельзя, нужно было H2ср писать со стороны УССД.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Hср", channelNo.ToString())], string.Concat("Hср", channelNo.ToString()), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));

						//
						// То же самое для расходов.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Qмин", channelNo.ToString())], string.Concat("Qмин", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
						// Flows are stored in cubic metres per second whatever UnitCode1 says; the
						// unit here is fixed and does not read that setting.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Qмакс", channelNo.ToString())], string.Concat("Qмакс", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
						// Hср and Qср are the only averages with numeric ids in the constructor
						// (h_Current and q_Current); Qмин and Qмакс have none.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Qср", channelNo.ToString())], string.Concat("Qср", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));

						//
						// В ПКЭ архивах УССД в качестве расходов передаются - РасхНарТ, РасхОбрТ, которые по сути являются итоговыми, по ним так же делается Всег
						// и делаются обороты при переполнении.
						//
						args.DefineMakeTotal(
							new TableFieldInfo(this.MeasureParams[string.Concat("Vплюс", channelNo.ToString())], string.Concat("Vплюс", channelNo.ToString()), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}

					// The day and month tables end here with the same field list as the hour
					// table, so a change above affects all three.
					break;

				// Журнал параметров: 42948
				case 42948:

					// Время.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// События.
					args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСпериф"], "НСпериф", TableFieldDataType.UInt32));
					// The journal repeats the periodic layout and adds tank volume and the three C
					// fields, so both case blocks must be kept in step by hand.
					args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));

					// От каждого канала.
					for (int channelNo = 1; channelNo <= 1; channelNo++)
					{
						// Каждое событие нс должно быть в архиве.
						args.DefineEventPair(
							new TableFieldInfo(this.MeasureParams[string.Concat("НС", channelNo.ToString())], string.Concat("НС", channelNo.ToString()), TableFieldDataType.UInt32));

						//
						// Всег позволяет использовать архивы с интервалом записи 5, 10, 20, и даже 30 сек, потому что только простое суммирование показаний разных
						// интервалов друг с другом дает корректный результат.
						//
						args.DefineMakeTotal(
							new TableFieldInfo(this.MeasureParams[string.Concat("Tпр", channelNo.ToString())], string.Concat("Tпр", channelNo.ToString()),
								MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double));

						//
						// Это минимальное/максимальное за интервал.
						// По ним не делается Всег и обороты при переполнении.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Hмин", channelNo.ToString())], string.Concat("Hмин", channelNo.ToString()), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						// Same level limits as in the periodic archives, again in metres with no
						// totals.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Hмакс", channelNo.ToString())], string.Concat("Hмакс", channelNo.ToString()), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));

						//
						// А Hср по ним сделать нельзя, нужно было Hнср писать со стороны УССД.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Hср", channelNo.ToString())], string.Concat("Hср", channelNo.ToString()), MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));

						//
						// Объемы в резервуаре.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Vмин", channelNo.ToString())], string.Concat("Vмин", channelNo.ToString()), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						// Tank volume min, max and average are values of the interval, plain
						// fields like the level and flow min/max, with no totals.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Vмакс", channelNo.ToString())], string.Concat("Vмакс", channelNo.ToString()), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						// The tank volume average is in the journal only; in the hour archive Vср
						// is not present at all.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Vср", channelNo.ToString())], string.Concat("Vср", channelNo.ToString()), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));

						//
						// То же самое для скоростей.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Cмин", channelNo.ToString())], string.Concat("Cмин", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						// The C fields were defined in the constructor with no id and no common
						// parameter kind, yet still need their names so the lookups succeed.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Cмакс", channelNo.ToString())], string.Concat("Cмакс", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						// Velocity average uses metres per second like its minimum and maximum.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Cср", channelNo.ToString())], string.Concat("Cср", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));

						//
						// То же самое для расходов.
						//
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Qмин", channelNo.ToString())], string.Concat("Qмин", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
						// Flow fields come after the velocity fields here, while the periodic
						// archives place them directly after the level fields.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Qмакс", channelNo.ToString())], string.Concat("Qмакс", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
						// Qср closes the plain double fields of the journal before the summed
						// volume.
						args.Fields.Add(
							new TableFieldInfo(this.MeasureParams[string.Concat("Qср", channelNo.ToString())], string.Concat("Qср", channelNo.ToString()),
								MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));

						//
						// В ПКЭ архивах УССД в качестве объемов передаются - РасхНарТ, РасхОбрТ, которые по сути являются итоговыми, по ним так же делается Всег
						// и делаются обороты при переполнении.
						//
						args.DefineMakeTotal(
							new TableFieldInfo(this.MeasureParams[string.Concat("Vплюс", channelNo.ToString())], string.Concat("Vплюс", channelNo.ToString()), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}

					// Table ids other than the cases above fall through without adding fields.
					break;
			}
		}

		/// <summary>
		/// Возвращает временной отрезок, в пределах которого упорядочены записи архива <paramref name="tableInfo"/>.
		/// </summary>
		/// <param name="equipSettingsInfo">Настройки оборудования.</param>
		/// <param name="tableInfo">Информация об архиве.</param>
		/// <param name="tableParamInfo">Информация о присвоенном архиву ресурсном параметре.</param>
		/// <returns>Временной отрезок, или <see cref="ArchiveTimeSpan.Empty"/>, если упорядоченность не нужна.</returns>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			// Either argument being null returns the empty span below instead of throwing.
			if (equipSettingsInfo != null && tableInfo != null)
			{
				// Архивы: 42945 - Часовой, 42946 - Суточный, 42947 - Месячный, 42948 - Параметров.
				switch (tableInfo.ParamId)
				{
					// Only the journal needs an ordering span; the hour, day and month archives
					// fall through to ArchiveTimeSpan.Empty.
					case 42948:
						// Switches on the raw code stored by OnProcessEquipSettingResponses. For
						// example, "7" gives 5 minutes, matching the label "5 мин" in the
						// UnitCode2 list.
						switch (equipSettingsInfo["UnitCode2"])
						{
							// FromTimes takes hours, minutes and seconds in that order; "0" gives
							// 0 h 0 min 5 s, the same as the label "5 сек".
							case "0":
								return ArchiveTimeSpan.FromTimes(0, 0, 5);
							case "1":
								return ArchiveTimeSpan.FromTimes(0, 0, 10);
							case "2":
								return ArchiveTimeSpan.FromTimes(0, 0, 15);
							case "3":
								return ArchiveTimeSpan.FromTimes(0, 0, 20);
							case "4":
								return ArchiveTimeSpan.FromTimes(0, 0, 30);
							case "5":
								return ArchiveTimeSpan.FromTimes(0, 1, 0);
							case "6":
								return ArchiveTimeSpan.FromTimes(0, 2, 0);
							case "7":
								return ArchiveTimeSpan.FromTimes(0, 5, 0);
							case "8":
								return ArchiveTimeSpan.FromTimes(0, 6, 0);
							case "9":
								return ArchiveTimeSpan.FromTimes(0, 10, 0);
							case "10":
								return ArchiveTimeSpan.FromTimes(0, 15, 0);
							case "11":
								return ArchiveTimeSpan.FromTimes(0, 20, 0);
							case "12":
								return ArchiveTimeSpan.FromTimes(0, 30, 0);
							case "13":
								// "13" is the first code measured in hours, written as
								// FromTimes(1, 0, 0).
								return ArchiveTimeSpan.FromTimes(1, 0, 0);
							case "14":
								return ArchiveTimeSpan.FromTimes(2, 0, 0);
							case "15":
								return ArchiveTimeSpan.FromTimes(3, 0, 0);
							case "16":
								return ArchiveTimeSpan.FromTimes(4, 0, 0);
							case "17":
								return ArchiveTimeSpan.FromTimes(6, 0, 0);
							case "18":
								return ArchiveTimeSpan.FromTimes(8, 0, 0);
							case "19":
								return ArchiveTimeSpan.FromTimes(12, 0, 0);
							case "20":
								// The last code is built with FromDays rather than FromTimes(24,
								// 0, 0).
								return ArchiveTimeSpan.FromDays(0, 0, 1);
						}
						// A null or unlisted code, such as "21", leaves the switch and returns the
						// empty span.
						break;
				}
			}

			// Reached for every other table, for unknown codes and for null arguments.
			return ArchiveTimeSpan.Empty;
		}

		/// <summary>
		/// Возвращает события для группы событий <see cref="DefineEquipEventGroupEventArgs.EquipEventGroup"/>.
		/// </summary>
		/// <param name="args">Аргументы.</param>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// Event groups are matched by their names. This exact test must stay before the
			// StartsWith check below, because "НСпериф" also begins with "НС" and would otherwise
			// receive the channel texts.
			if (args.EquipEventGroup.Name == "НСпериф")
			{
				args.DefineEquipEvent(0, "Ошибка на универсальном выходе 0");
				args.DefineEquipEvent(1, "Ошибка на универсальном выходе 1");
				args.DefineEquipEvent(2, "Ошибка на универсальном выходе 2");
				args.DefineEquipEvent(3, "Ошибка на универсальном выходе 3");
				args.DefineEquipEvent(4, "Ошибка на универсальном выходе 4");
				args.DefineEquipEvent(5, "Ошибка на универсальном выходе 5");
				args.DefineEquipEvent(6, "Ошибка на универсальном выходе 6");
				args.DefineEquipEvent(7, "Ошибка на универсальном выходе 7");
				args.DefineEquipEvent(8, "Ошибка на универсальном выходе 8");
				args.DefineEquipEvent(9, "Ошибка токового выхода 1 – расход меньше нижнего порога");
				args.DefineEquipEvent(10, "Ошибка токового выхода 1 – расход больше верхнего порога");
				args.DefineEquipEvent(11, "Ошибка токового выхода 2 – расход меньше нижнего порога");
				args.DefineEquipEvent(12, "Ошибка токового выхода 2 – расход больше верхнего порога");
			}
			else if (args.EquipEventGroup.Name == "Отказы")
			{
				// Four fault bits, numbered 0 to 3, are described for this group.
				args.DefineEquipEvent(0, "Сбой связи с первичником");
				args.DefineEquipEvent(1, "Сбой часов");
				args.DefineEquipEvent(2, "Сбой FRAM");
				args.DefineEquipEvent(3, "Сбой FLASH");
			}
			else if (args.EquipEventGroup.Name.StartsWith("НС"))
			{
				// Catches every channel group whose name begins with "НС", so each channel status
				// word gets the same 13 bit texts, 0 to 12.
				args.DefineEquipEvent(0, "Нет питания");
				args.DefineEquipEvent(1, "Нет УЗС в измерительном канале");
				args.DefineEquipEvent(2, "Неисправность ПЭП или кабеля связи");
				args.DefineEquipEvent(3, "Нет сигнала от термопреобразователя сопротивления");
				args.DefineEquipEvent(4, "Нет сигнала от репера в измерительном канале");
				args.DefineEquipEvent(5, "Ошибка уровня");
				args.DefineEquipEvent(6, "Превышение максимальной частоты");
				args.DefineEquipEvent(7, "Уровень больше верхнего порога по токовому выходу");
				args.DefineEquipEvent(8, "Уровень меньше нижнего порога по токовому выходу");
				args.DefineEquipEvent(9, "Расход в измерительном канале меньше нижнего нормального значения");
				args.DefineEquipEvent(10, "Расход в измерительном канале меньше нижнего критического значения");
				args.DefineEquipEvent(11, "Расход в измерительном канале больше верхнего нормального значения");
				args.DefineEquipEvent(12, "Расход в измерительном канале больше верхнего критического значения");
			}
		}

		#endregion
	}
}
