/*
 * Describes one device type to the surrounding framework and answers the framework's questions
 * about it. The constructor fills in the base class. It sets the driver, the connection type, the
 * registers the device may lack, the settings, one measurement system with two channels and their
 * parameters, two event groups and five archive tables. The overrides then classify a version
 * string, validate settings, copy setting values out of device responses, list the fields of each
 * table by its id and list the bits of each event group. Parameters are shared through
 * MeasureParams by name, so the names defined in the constructor must match the lookups in
 * OnDefineTable and OnGetEquipEvents.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data {
	/// <summary>
	/// Описатель прибора 'ВЗЛЕТ ИВК'
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_IVK_102: EquipTypeInfoGallezaModbus {
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings"></param>
		internal EquipTypeInfo_Galleza_IVK_102(EquipTypeInfoSettings settings)
			: base(settings) {
			// The flags are combined with a bitwise OR, so the type reports both live parameters
			// and archives.
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			this.DriverFileName = "Ivk102.dll";
			this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			this.AllowProtocolMerge = true;
			this.DataBufferSize = 148;

			#region Регистры, которых на данном приборе может не быть
			// Register ranges that may be missing on this device, grouped under the keys 3 and 4;
			// each Range gives a start and an end, so Range(1, 1) covers a single register.
			var notExistRegsDic = new Dictionary<int, Range<int>[]>();
			notExistRegsDic[3] = new Range<int>[] {
					new Range<int>(1, 1), new Range<int>(4, 5), new Range<int>(7, 8),
					new Range<int>(10, 12), new Range<int>(14, 16), new Range<int>(18, 18),
					new Range<int>(23, 23), new Range<int>(25, 25), new Range<int>(27, 28),
					new Range<int>(42, 16387), new Range<int>(16391, 32767), new Range<int>(32776, 32777),
					new Range<int>(32780, 32781), new Range<int>(32784, 32791), new Range<int>(32794, 49171),
					new Range<int>(49174, 49175), new Range<int>(49178, 49179), new Range<int>(49182, 49207), new Range<int>(49214, 49237),
					new Range<int>(49240, 49241), new Range<int>(49244, 49249), new Range<int>(49252, 49253)
			};
			notExistRegsDic[4] = new Range<int>[] {
					new Range<int>(1, 1), new Range<int>(3, 3), new Range<int>(5, 5), new Range<int>(7, 17),
					new Range<int>(21, 16383), new Range<int>(16385, 16387), new Range<int>(16392, 32793), new Range<int>(32812, 32821),
					new Range<int>(32824, 32831), new Range<int>(32840, 32853), new Range<int>(32856, 49157), new Range<int>(49160, 49161),
					new Range<int>(49164, 49177), new Range<int>(49180, 49207)
			};
			// Only the read-only wrapper is kept; the local dictionary goes out of scope, so
			// nothing else holds a writable reference to it.
			this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegsDic);
			#endregion

			#region Настройки

			this.DefineSettings(new EquipSettingParam(41200, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("GALLEZA 82.01.91.09", "82.01.91.00 по 82.01.91.09");
			// Response 41230 is stored in TempData["SerialNumber"] by
			// OnProcessEquipSettingResponses, not in a numbered setting.
			this.DefineSettings(new EquipSettingParam(41230, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// Uses the same id 41230 as SerialNumber, but this entry is hidden from display.
			this.DefineSettings(new EquipSettingParam(41230, EquipSettingParamPurposeEnum.All, null, "FictionSerialNumber", "Заводской номер прибора")).Visible = false;
			// Ids 41207 and 41208 are parsed into settings index 1 and index 2 by
			// OnProcessEquipSettingResponses, and OnCheckEquipSettings checks those two indexes.
			this.DefineSettings(new EquipSettingParam(41207, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Контрактный час"));
			this.DefineSettings(new EquipSettingParam(41208, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный день"));

			#endregion

			this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			#region Системные параметры
			// These system parameters are attached to no channel; ContractTime and ContractDay
			// reuse the ids of the two contract settings.
			this.DefineMeasureParam(new MeasureParam("Time", 41232, new[] { CommonParamEnum.DateTime }));
			this.DefineMeasureParam(new MeasureParam("ContractTime", 41207, new[] { CommonParamEnum.ContractTime }));
			this.DefineMeasureParam(new MeasureParam("ContractDay", 41208, new[] { CommonParamEnum.ContractDay }));
			// The single measurement system; both channels and the common parameters СИ, СС and P
			// are attached to it.
			var msIS = new MeasureSystem(1, "ИС");
			this.DefineMeasureSystem(msIS);
			#endregion

			#region Трубопроводы
			// All channels belong to one group created with the AllowDifferentChannels flag.
			var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
			this.DefineMeasureChannelGroup(mcg);

			// Builds channels 1 and 2; each may be used as any of the five listed scheme channel
			// types.
			for (int channelNumber = 1; channelNumber <= 2; channelNumber++) {
				var ch = new MeasureChannel(mcg, channelNumber, string.Format("Канал {0}", channelNumber), msIS, new[] {
												SchemeChannelTypeEnum.HVS,
												SchemeChannelTypeEnum.STV,
												SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
												SchemeChannelTypeEnum.Refill});
				this.DefineMeasureChannel(ch);

				// Only the volume and flow parameters differ per channel: channel 1 gets the
				// direct variants (V1 at 41277, QV1 at 41285) and channel 2 the reverse ones (V2
				// at 41282, QV2 at 41287).
				switch (channelNumber) {
				case 1:
					this.DefineMeasureParam(new MeasureParam(ch, "V1", 41277, new[] { CommonParamEnum.Volume, CommonParamEnum.VolumeDirect }));
					this.DefineMeasureParam(new MeasureParam(ch, "QV1", 41285, new[] { CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseVolumeDirect }));
					break;
				case 2:
					this.DefineMeasureParam(new MeasureParam(ch, "V2", 41282, new[] { CommonParamEnum.Volume, CommonParamEnum.VolumeReverse }));
					this.DefineMeasureParam(new MeasureParam(ch, "QV2", 41287, new[] { CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseVolumeReverse }));
					break;
				}

				// These time counters are defined without an id, and their names are built from
				// the channel number; for channel 2 they are TV2min, TV2max, TPmin2 and TPmax2,
				// the exact keys OnDefineTable looks up.
				this.DefineMeasureParam(new MeasureParam(ch, string.Format("TV{0}min", channelNumber), new[] { CommonParamEnum.TimeGLessGminChannel }));
				this.DefineMeasureParam(new MeasureParam(ch, string.Format("TV{0}max", channelNumber), new[] { CommonParamEnum.TimeGMoreGmaxChannel }));
				this.DefineMeasureParam(new MeasureParam(ch, string.Format("TPmin{0}", channelNumber), new[] { CommonParamEnum.TimePLessPminChannel }));
				this.DefineMeasureParam(new MeasureParam(ch, string.Format("TPmax{0}", channelNumber), new[] { CommonParamEnum.TimePMorePmaxChannel }));
			}

			#region Общие для каналов 
			// СИ is read from 41263 as a binary status word; СС on the next line is a status word
			// with no id of its own.
			this.DefineMeasureParam(new MeasureParam(msIS, "СИ", 41263, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
			this.DefineMeasureParam(new MeasureParam(msIS, "СС", new[] { CommonParamEnum.StatusWord }));

			this.DefineMeasureParam(new MeasureParam(msIS, "P", 41284, new[] { CommonParamEnum.Pressure }));
			#endregion

			#region События
			// The group names "СИ" and "СС" drive OnGetEquipEvents, which picks the bit list by
			// name prefix.
			this.DefineEquipEventGroup(this.MeasureParams["СИ"],
				new EquipEventGroup("СИ", BitNumberStyleEnum.BitNumber));

			this.DefineEquipEventGroup(this.MeasureParams["СС"],
				new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));
			#endregion
			#endregion

			#region Таблицы
			// 41293 and 41290 are hourly tables defined without a parent table, and their field
			// lists come from OnDefineTable.
			this.DefineTable(new TableInfo(41293, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 147), null, null);
			this.DefineTable(new TableInfo(41290, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 27), null, null);

			this.DefineTable(new TableInfo(41291, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 185, 35), this.Tables[41290], null);
			this.DefineTable(new TableInfo(41292, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 35), this.Tables[41290], null);

			// The minute archive; its interval comes from ArchiveTimeSpan.FromTimes(0, 1, 0)
			// instead of an ArchiveTypeEnum value.
			this.DefineTable(new TableInfo(41289, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 14400, 8), null, null);
			#endregion
		}



		/// <summary>
		/// Returns group 0 only for a parsed version whose parts are 82, 1, 91 and then a value
		/// below 10, and returns -1 otherwise or when GetVersionParts gives null. For example,
		/// parts 82, 1, 91, 9 give 0, while 82, 1, 91, 10 give -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version) {
			var vi = GetVersionParts(version, 2, 4);
			return vi != null && vi[0] == 82 && vi[1] == 1 && vi[2] == 91 && vi[3] < 10 ? 0 : -1;
		}

		/// <summary>
		/// Проверяет настройки прибора
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			// Starts at Ok and ORs in each problem, so a bad version and bad settings can be
			// reported together.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if(this.OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// Index 1 is the contract hour and must lie in 0..23 inclusive; a value of 24 adds
			// NoSettings.
			if(equipSettings[1] < 0 || equipSettings[1] > 23)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			// Index 2 is the contract day and must lie in 1..28, so 0 or 29 adds NoSettings; both
			// checks set the same flag.
			if(equipSettings[2] < 1 || equipSettings[2] > 28)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}


		/// <summary>
		/// Вычленяет информацию об настройках из ответов
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses) {
			// Each response is parsed and dispatched by its ParamId; ids other than these four are
			// ignored, and only the first parsed value is used.
			foreach(var requestDef in responses) {
				var rd = ResponseData.Parse(requestDef);
				switch(requestDef.ParamId) {
				case 41200:
					esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
					break;

				case 41230:
					esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
					break;

				case 41207:
					// int.Parse throws on a value that is not an integer, so a malformed hour or
					// day response ends the loop with an exception.
					esProcessInfo.EquipSettingsInfo[1] = int.Parse(rd.Values[0]);
					break;

				case 41208:
					esProcessInfo.EquipSettingsInfo[2] = int.Parse(rd.Values[0]);
					break;
				}
			}
		}

		/// <summary>
		/// Supplies the field list for each table id defined in the constructor; every
		/// MeasureParams key used here must match a name defined there.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			switch(args.Table.ParamId) {
			// The hourly table 41293 has the same fields as 41290, followed by 60 per-minute
			// pressure columns.
			case 41293:
				// ТАБЛИЦА АРХИВА: Часовая с поминутными значениями давления
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));

				// V1 and V2 are registered through DefineMakeDelta with the
				// ZeroValue_1_000_000_000 limit, while the time counters use DefineMakeTotal.
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);

				args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

				args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));

				// Adds the columns P0 through P59 after all the other definitions, so the minute
				// values come last in the field order.
				for(int minute = 0; minute < 60; minute++)
					args.Fields.Add(new TableFieldInfo("P" + minute.ToString(), MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
				break;

			// The hourly, day and month tables share one field set, which is the 41293 set without
			// the minute columns.
			case 41290:
			case 41291:
			case 41292:
				// ТАБЛИЦЫ АРХИВОВ: Часовая, суточная, месячная
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));

				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);

				args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));

				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1min"], "TV1min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV1max"], "TV1max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2min"], "TV2min", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TV2max"], "TV2max", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin1"], "TPmin1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax1"], "TPmax1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmin2"], "TPmin2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TPmax2"], "TPmax2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));

				args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
				break;

			// The minute table holds only the time and the pressure P.
			case 41289:
				// Минутный архив
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
				break;
			}
		}

		/// <summary>
		/// Chooses the bit list by group-name prefix; a group whose name starts with neither prefix
		/// gets no events.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			#region События
			if(args.EquipEventGroup.Name.StartsWith("СИ")) {
				// Maps channel number to channel so that bits can name their channel; ToDictionary
				// throws on duplicate numbers, and the constructor creates only channels 1 and 2.
				var mcByChannelNumber = this.MeasureChannels.ToDictionary(it => it.Number);

				// СИ bits 0–11: the frequency bits (1, 3) and flow bits (4–7) carry a meaning tied
				// to channel 1 or 2, while the power bits (0, 2) have text only.
				args.DefineEquipEvent(0, "Отсутствие питания ПР1");

				args.DefineEquipEvent(1, "Превышение частоты ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor,
					mcByChannelNumber[1]);

				args.DefineEquipEvent(2, "Отсутствие питания ПР2");

				args.DefineEquipEvent(3, "Превышение частоты ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor,
					mcByChannelNumber[2]);

				args.DefineEquipEvent(4, "QV1 больше максимума").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi,
					mcByChannelNumber[1]);

				args.DefineEquipEvent(5, "QV1 меньше минимума").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo,
					mcByChannelNumber[1]);

				args.DefineEquipEvent(6, "QV2 больше максимума").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi,
					mcByChannelNumber[2]);

				args.DefineEquipEvent(7, "QV2 меньше минимума").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo,
					mcByChannelNumber[2]);

				// Pressure bits 8–11 have text only and no DefineMeaning, so no common event type
				// or channel is attached to them.
				args.DefineEquipEvent(8, "P больше максимума для выхода 1");

				args.DefineEquipEvent(9, "P меньше минимума для выхода 1");

				args.DefineEquipEvent(10, "P больше максимума для выхода 2");

				args.DefineEquipEvent(11, "P меньше минимума для выхода 2");
			}
			else if(args.EquipEventGroup.Name.StartsWith("СС")) {
				// 0. Сброс накопленных значений
				args.DefineEquipEvent(0, "Сброс накопленных значений");

				// 1. Сбой времени
				args.DefineEquipEvent(1, "Сбой времени");

				// 2. Режим Сервис, Настройка
				args.DefineEquipEvent(2, "Режим Сервис, Настройка");

				// 3. Перевод времени в интервале
				args.DefineEquipEvent(3, "Перевод времени в интервале");

				// 4. Запись V1
				args.DefineEquipEvent(4, "Запись V1");

				// 5. Запись V2
				args.DefineEquipEvent(5, "Запись V2");

				// 6. Пустая архивная запись
				args.DefineEquipEvent(6, "Пустая архивная запись");
			}
			#endregion
		}
	}
}
