/*
 * Describes a metering device type for the data layer. The constructor sets its capabilities and
 * connection groups, registers two device settings by parameter ID, and declares time-keyed
 * archive tables. OnDefineTable later supplies each table's columns by matching the table's
 * ParamId. The combined tables 76000–76002 hold all six energy quantities in one row, while each
 * per-quantity table holds one quantity, and the switch groups those tables by quantity rather
 * than by archive period. Setting responses are handled in OnProcessEquipSettingResponses, whose
 * ParamId cases match the IDs passed to DefineSettings. OnCheckEquipSettings reports NoSettings
 * while either the Version or the SerialNumber entry is null.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Sealed type whose table IDs in the constructor must each have a matching case in
	/// OnDefineTable, or that table gets no columns.
	/// </summary>
	public sealed class EquipTypeInfo_Kaskad : EquipTypeInfo
	{
		internal EquipTypeInfo_Kaskad(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Mirt)
		{
			// The flags are OR-ed, so this type advertises both parameter reading and archives,
			// while the Mirtek type below advertises None.
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			// A COM port group and a modem group are both registered with the same AsAlone case.
			SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.AsAlone);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.AsAlone);

			//настроечные парам.
			var p1 = DefineSettings(new EquipSettingParam(76003, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
			// DefineSettings returns the registered parameter, so ReadOnly is set on that same
			// object after registration.
			p1.ReadOnly = true;

			// No value type is passed here, unlike Version. ID 76033 is the one matched in
			// OnProcessEquipSettingResponses to fill the serial number.
			DefineSettings(new EquipSettingParam(76033, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));

			//таблицы
			DefineTable(new TableInfo(76002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 6 * 1024, 0));
			// Together with 76002 above, these are the three combined tables, the only ones built
			// with true as the third argument. The hourly one is sized 6 * 1024 = 6144, which is
			// twice the 3072 given to each hourly per-quantity table.
			DefineTable(new TableInfo(76001, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 90, 0));
			DefineTable(new TableInfo(76000, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 23, 0));
			
			//помесячные
			DefineTable(new TableInfo(76004, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 23, 0));
			// The monthly per-quantity IDs 76004–76009 map, through the switch in OnDefineTable,
			// to A+, A-, R+, R-, A abs. and R abs. in that order.
			DefineTable(new TableInfo(76005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 23, 0));
			DefineTable(new TableInfo(76006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 23, 0));
			DefineTable(new TableInfo(76007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 23, 0));
			DefineTable(new TableInfo(76008, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 23, 0));
			DefineTable(new TableInfo(76009, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 23, 0));

			//посуточные
			DefineTable(new TableInfo(76010, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 90, 0));
			// Each daily ID is its monthly ID plus 6. For example, 76004 + 6 = 76010 is the daily
			// A+ table and 76009 + 6 = 76015 is the daily R abs. table.
			DefineTable(new TableInfo(76011, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 90, 0));
			DefineTable(new TableInfo(76012, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 90, 0));
			DefineTable(new TableInfo(76013, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 90, 0));
			DefineTable(new TableInfo(76014, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 90, 0));
			DefineTable(new TableInfo(76015, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 90, 0));

			//почасовые
			DefineTable(new TableInfo(76016, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));
			// The hourly IDs are the monthly ID plus 12 only for A+, A-, R+ and R-, so 76004 + 12
			// = 76016 through 76007 + 12 = 76019. The two absolute-value hourly tables use
			// separate IDs below.
			DefineTable(new TableInfo(76017, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));
			DefineTable(new TableInfo(76018, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));
			DefineTable(new TableInfo(76019, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));

			//почасовые по модулю
			DefineTable(new TableInfo(76030, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));
			// 76030 shares the A abs. case with 76008 and 76014, and 76031 shares the R abs. case
			// with 76009 and 76015.
			DefineTable(new TableInfo(76031, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));

		}

		/// <summary>
		/// Fills the column list for one table, chosen by args.Table.ParamId. Plain columns go to
		/// args.Fields, and energy columns are registered through DefineMakeDelta, each with the
		/// same ZeroValue_Int32 argument. A ParamId that matches no case leaves args unchanged.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch(args.Table.ParamId)
				{
				//для часового / суточного / месячного
				case 76000:
				case 76001:
				case 76002:
					// Combined layout: Time first, then six blocks in the order A+, A-, R+, R-, A
					// abs., R abs. Each block holds a config Int32, nU and nI doubles, a total,
					// and tariff columns T1–T4. Every column name carries the quantity suffix so
					// the six blocks can share one table.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo("КонфигAплюс", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Aплюс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI_Aплюс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Aплюс", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					// i runs from 1 to 4 inclusive, producing Aплюс_T1 through Aплюс_T4.
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Aплюс_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигAминус", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Aминус", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI_Aминус", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Aминус", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Aминус_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигRплюс", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Rплюс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI_Rплюс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					// The reactive quantities (R) use KiloVarHour_E, while the active ones (A) use
					// KiloWattHour_E.
					args.DefineMakeDelta(new TableFieldInfo("Rплюс", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Rплюс_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигRминус", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Rминус", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI_Rминус", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Rминус", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Rминус_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигAабс", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Aабс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI_Aабс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Aабс", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Aабс_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигRабс", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Rабс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI_Rабс", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Rабс", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Rабс_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					// The break is needed so the combined tables do not fall into the A+ layout
					// below.
					break;

				//A+
				case 76004:
				case 76010:
				case 76016:
					// Per-quantity layout: the same block without a quantity suffix on Конфиг, nU
					// and nI, because each of these tables holds a single quantity. Only the
					// energy column names and units differ between these cases.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Конфиг", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Aплюс", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Aплюс_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }
					break;

				//A-
				case 76005:
				case 76011:
				case 76017:
					// Same shape as the A+ case, with Aминус totals and tariffs in kWh.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Конфиг", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Aминус", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Aминус_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }
					break;

				//R+
				case 76006:
				case 76012:
				case 76018:
					// Same shape again, with Rплюс columns in kvarh.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Конфиг", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Rплюс", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Rплюс_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }
					break;

				//R-
				case 76007:
				case 76013:
				case 76019:
					// Same shape again, with Rминус columns in kvarh.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Конфиг", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Rминус", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Rминус_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }
					break;

				//A абс.
				case 76008:
				case 76014:
				case 76030:
					// Shared by the monthly, daily and hourly A abs. tables (76008, 76014, 76030).
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Конфиг", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Aабс", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Aабс_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }
					break;

				//R абс.
				case 76009:
				case 76015:
				case 76031:
					// Shared by the monthly, daily and hourly R abs. tables (76009, 76015, 76031).
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo("Конфиг", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo("nI", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("Rабс", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 4; i++) { args.DefineMakeDelta(new TableFieldInfo("Rабс_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }
					break;

				case 76032:
					// Layout for ParamId 76032: two halves with suffixes 1 and 2, each starting
					// with its own time column. Each half covers A+, A-, R+ and R-, with tariff
					// loops running to 8, so T1 through T8. In this case the nI columns are
					// registered through DefineMakeDelta.
					args.Fields.Add(new TableFieldInfo("Time1", TableFieldDataType.DateTime));
					args.Fields.Add(new TableFieldInfo("КонфигAплюс1", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Aплюс1", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Aплюс1", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					// For example, with i from 1 to 8 this yields Aплюс1_T1 … Aплюс1_T8.
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Aплюс1_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигAминус1", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Aминус1", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Aминус1", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Aминус1_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигRплюс1", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Rплюс1", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Rплюс1", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Rплюс1_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигRминус1", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Rминус1", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Rминус1", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Rминус1_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					// The second half repeats the first with suffix 2, beginning at Time2.
					args.Fields.Add(new TableFieldInfo("Time2", TableFieldDataType.DateTime));
					args.Fields.Add(new TableFieldInfo("КонфигAплюс2", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Aплюс2", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Aплюс2", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Aплюс2_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигAминус2", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Aминус2", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Aминус2", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Aминус2_T" + i.ToString(), MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигRплюс2", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Rплюс2", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Rплюс2", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Rплюс2_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					args.Fields.Add(new TableFieldInfo("КонфигRминус2", MeasureUnitTypeEnum.None, TableFieldDataType.Int32));
					args.Fields.Add(new TableFieldInfo("nU_Rминус2", MeasureUnitTypeEnum.None, TableFieldDataType.Double));
					args.DefineMakeDelta(new TableFieldInfo("nI_Rминус2", MeasureUnitTypeEnum.None, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
					for (int i = 1; i <= 8; i++) { args.DefineMakeDelta(new TableFieldInfo("Rминус2_T" + i.ToString(), MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32); }

					break;

				}
		}

		/// <summary>
		/// Accepts a bus address only inside an inclusive range.
		/// </summary>
		public override bool ValidateBusAddress(int busAddress)
		{
			// 0 and 0xFFFE (65534) pass, while -1 and 0xFFFF (65535) fail.
			return 0 <= busAddress && busAddress <= 0xFFFE;
		}
		/// <summary>
		/// Requires both setting entries that this type defines to be non-null.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// The result is a flag set that starts at Ok and gains NoSettings by OR. If both
			// entries are missing, it still carries NoSettings only once.
			var res = EquipSettingsCheckResultEnum.Ok;

			if (equipSettings["Version"] == null || equipSettings["SerialNumber"] == null)
				{
				res |= EquipSettingsCheckResultEnum.NoSettings;
				}

			return res;
		}
		/// <summary>
		/// Copies values from the device's setting responses into the settings being processed.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Every response is parsed before the switch, including those whose ParamId matches no
			// case. Those are then skipped.
			foreach (var resp in responses)
				{
				var rd = ResponseData.Parse(resp);

				switch (resp.ParamId)
					{
					case 76003:
						// Only the first parsed value is used. It is stored under the Version key
						// that OnCheckEquipSettings reads.
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;

					case 76033:
						// The serial number goes into TempData rather than through the settings
						// indexer used for Version.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;


					}
				}
		}

	}
}
