/*
 * Defines an equipment type that measures temperature, pressure, mass, thermal energy and volume,
 * and describes it to the surrounding framework. The constructor registers device settings,
 * measure params, two heat systems, five channels and a set of time-keyed archive tables. The
 * overrides supply the behaviour the framework asks for later. Device answers pass through
 * OnProcessEquipSettingResponses into EquipSettingsInfo; OnCheckEquipSettings then validates them,
 * and GetTableFieldSettings picks energy and pressure units from the stored UnitCode1.
 * OnDefineTable builds each table's fields by looking up measure params by the exact string names
 * the constructor gave them, so those names and the table ids bind the two together. The status
 * word "Сост" is split into event bits by OnGetEquipGroupValues, and OnGetEquipEvents gives each
 * bit its meaning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// ЕЛ-тип: СПТ-961.
	/// </summary><remarks>
	/// Документации: "СПТ-961.2, ... .3. Руководство по эксплуатации РАЖГ.421457.003.02РЭ", версия 1.7 от 15.12.2017.
	/// </remarks>
	public sealed class EquipTypeInfo_SPT961 : EquipTypeInfoSpData3
	{
		/// <summary>
		/// Registers everything in a fixed order: settings, scheme system types, measure params,
		/// systems and channels, then archive tables, then the version and serial-number
		/// properties. The later overrides find these objects by the string names and numeric ids
		/// given here. A renamed param or a removed table therefore fails only when those lookups
		/// run, not at compile time.
		/// </summary>
		internal EquipTypeInfo_SPT961(EquipTypeInfoSettings settings)
			: base(settings)
		{
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			// The connection type is declared once for all connection cases, so this equipment
			// type offers no per-case variation.
			this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			// Заполняем настройки.
			{
				EquipSettingParam p;

				// DefineSettings returns the registered parameter, which is why the result can be
				// adjusted right after the call. Version is marked read-only here, yet
				// OnProcessEquipSettingResponses still writes the device's answer for id 13300
				// into it.
				p = this.DefineSettings(new EquipSettingParam(13300, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
				p.ReadOnly = true;

				// The keys "0", "1" and "2" are exactly the values GetTableFieldSettings switches
				// on. A key added here also needs a case there, or fields with energy or pressure
				// unit groups get no unit settings. For example, "1" yields gigacalories for
				// energy fields and kgf/cm2 for pressure fields.
				p = this.DefineSettings(new EquipSettingParam(13509, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
				p.values.Add("0", "ГДж, МПа, кПа");
				p.values.Add("1", "Гкал, кгс/см2, кгс/м2");
				p.values.Add("2", "МВт*ч, МПа, кПа");

				// Each id given to a setting here is the ParamId that
				// OnProcessEquipSettingResponses matches when it stores the device's answer. The
				// serial number and the two archive structures are stored in TempData rather than
				// as settings values.
				this.DefineSettings(new EquipSettingParam(13085, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
				// Both structure settings are hidden with Visible = false. Their values are only
				// ever written to TempData in OnProcessEquipSettingResponses.
				this.DefineSettings(new EquipSettingParam(13511, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива")).Visible = false;
				this.DefineSettings(new EquipSettingParam(13510, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива")).Visible = false;

				// UnitCode2 to UnitCode5 use purpose Equip, unlike the entries above that use All.
				// OnCheckEquipSettings reports NoSettings as long as any of UnitCode1 to UnitCode5
				// is still null.
				this.DefineSettings(new EquipSettingParam(75177, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Дискретность показаний прибора по массе теплоносителя", EquipSettingParamValueTypeEnum.String));
				this.DefineSettings(new EquipSettingParam(75178, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Дискретность показаний прибора по тепловой энергии", EquipSettingParamValueTypeEnum.String));
				// Ids 13098 and 13099 are reused below for the ContractTime and ContractDay
				// measure params. When read as settings, their answers are parsed as integers into
				// Units4 and Units5.
				this.DefineSettings(new EquipSettingParam(13098, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Контрактный час"));
				this.DefineSettings(new EquipSettingParam(13099, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Контрактный день"));
			}

			// Добавляем возможное назначение.
			this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

			{
				// These are lookup tables of device param ids, indexed by number minus one. The
				// sys arrays hold two entries, one per heat system; the ch arrays hold five, one
				// per channel. Channel 3, for example, reads chT[2] = 13401 for its temperature.
				// Each length must cover its loop bound below, or the indexing throws
				// IndexOutOfRangeException.
				int[] sysDM = { 13329, 13387 };
				int[] sysDW = { 13330, 13388 };
				int[] chT = { 13307, 13365, 13401, 13427, 13452 };
				int[] chP = { 13305, 13363, 13399, 13425, 13450 };
				int[] chM = { 13310, 13368, 13404, 13430, 13455 };
				int[] chVot = { 13312, 13370, 13406, 13432, 13457 };
				int[] chW = { 13311, 13369, 13405, 13431, 13456 };
				int[] chQ = { 13308, 13366, 13402, 13428, 13453 };

				// Стандартные параметры.
				this.DefineMeasureParam(new MeasureParam(
					"Time", 77513,
					CommonParamEnum.DateTime));

				// ContractTime and ContractDay reuse the ids of the UnitCode4 and UnitCode5
				// settings defined above, so one device id is both a setting and a measure param.
				this.DefineMeasureParam(new MeasureParam(
					"ContractTime", 13098,
					CommonParamEnum.ContractTime));

				this.DefineMeasureParam(new MeasureParam(
					"ContractDay", 13099,
					CommonParamEnum.ContractDay));

				// The cold-water params are named "Tхв" and "Pхв". OnDefineTable looks them up by
				// exactly these strings for the day and month tables and for the separate
				// cold-water tables.
				this.DefineMeasureParam(new MeasureParam(
					"Tхв", 13297,
					CommonParamEnum.TemperatureColdWater));

				this.DefineMeasureParam(new MeasureParam(
					"Pхв", 13298,
					CommonParamEnum.PressureColdWater));

				this.DefineMeasureParam(new MeasureParam(
					"tхв.удал", 13105,
					CommonParamEnum.SetDataTemperatureColdWater));

				this.DefineMeasureParam(new MeasureParam(
					"Pхв.удал", 13107,
					CommonParamEnum.SetDataPressureColdWater));

				// The name "Сост" is the MeasureParams key used on the next line. The event group
				// created there carries the same name, and OnGetEquipGroupValues and
				// OnGetEquipEvents both compare against that name.
				this.DefineMeasureParam(new MeasureParam(
					"Сост", 13471, true, StatusWordFormatEnum.Program,
					CommonParamEnum.StatusWord));

				// Binds the status param to an event group whose events are numbered by bit. The
				// bits themselves are declared in OnGetEquipEvents and set from the raw value in
				// OnGetEquipGroupValues.
				this.DefineEquipEventGroup(this.MeasureParams["Сост"], new EquipEventGroup("Сост", BitNumberStyleEnum.BitNumber));

				#region Измеряемые параметры.

				// Параметры теплосистем.
				for (int sysNumber = 1; sysNumber <= 2; sysNumber++)
				{
					// Systems are numbered 1 and 2. OnGetEquipEvents finds them by Number for bits
					// 5 and 6. Their param names get the number appended; system 2, for example,
					// yields "dMп2" with id sysDM[1] = 13387.
					var sys = new MeasureSystem(sysNumber, String.Format("Теплосистема {0}", sysNumber));
					this.DefineMeasureSystem(sys);

					this.DefineMeasureParam(new MeasureParam(
						sys, "dMп" + sysNumber.ToString(), sysDM[sysNumber - 1], CommonParamGroupEnum.WeightConsumed));
					this.DefineMeasureParam(new MeasureParam(
						sys, "dWп" + sysNumber.ToString(), sysDW[sysNumber - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				}

				// Параметры каналов.
				{
					// All five channels share this one channel group, which is registered before
					// any channel that refers to it.
					var g1 = new MeasureChannelGroup();
					DefineMeasureChannelGroup(g1);

					for (int chNumber = 1; chNumber <= 5; chNumber++)
					{
						// Every channel accepts the same list of scheme channel types, so any of
						// the five can be assigned any of these roles. OnGetEquipEvents later
						// finds the channels by their numbers 1 to 5.
						var ch = new MeasureChannel(g1, chNumber, String.Format("Канал {0}", chNumber), null,
							SchemeChannelTypeEnum.SO_in,
							SchemeChannelTypeEnum.SO_out,
							SchemeChannelTypeEnum.SO_out_rev,
							SchemeChannelTypeEnum.GVS_in,
							SchemeChannelTypeEnum.GVS_out,
							SchemeChannelTypeEnum.Refill,
							SchemeChannelTypeEnum.HVS,
							SchemeChannelTypeEnum.STV,
							SchemeChannelTypeEnum.PS,
							SchemeChannelTypeEnum.Condensat);
						this.DefineMeasureChannel(ch);

						// Unlike the other per-channel params, tит is defined without a device id,
						// so it uses the overload that takes only the channel, name and common
						// param. It still appears as a field in the day and month tables and in
						// its own working-time tables.
						this.DefineMeasureParam(new MeasureParam(
							ch, "tит" + chNumber.ToString(), CommonParamEnum.TimeWorkChannel));

						// The names are built as prefix plus channel number, so channel 4 gets
						// "Tт4" with id chT[3] = 13427. OnDefineTable rebuilds the same strings,
						// and both sides must stay identical.
						this.DefineMeasureParam(new MeasureParam(
							ch, "Tт" + chNumber.ToString(), chT[chNumber - 1], CommonParamEnum.Temperature));

						this.DefineMeasureParam(new MeasureParam(
							ch, "Pт" + chNumber.ToString(), chP[chNumber - 1], CommonParamEnum.Pressure));
						this.DefineMeasureParam(new MeasureParam(
							ch, "Mт" + chNumber.ToString(), chM[chNumber - 1], CommonParamEnum.Weight));
						this.DefineMeasureParam(new MeasureParam(
							ch, "Wт" + chNumber.ToString(), chW[chNumber - 1], CommonParamEnum.ThermalEnergy));
						this.DefineMeasureParam(new MeasureParam(
							ch, "Vот" + chNumber.ToString(), chVot[chNumber - 1], CommonParamEnum.Volume));
						this.DefineMeasureParam(new MeasureParam(
							ch, "Q" + chNumber.ToString(), chQ[chNumber - 1], CommonParamEnum.ExpenseWeight));
					}
				}
				#endregion
			}

			#region Определяем архивы.

			// (архивы) Часовой, суточный и месячный.
			this.DefineTable(new TableInfo(14187, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 840)); // PlazmaDB
			// The first three tables pass true as the third argument and omit the trailing 0 that
			// every table below passes. OnDefineTable gives them wide layouts that span all
			// channels and systems.
			this.DefineTable(new TableInfo(14188, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 306)); // PlazmaDB
			this.DefineTable(new TableInfo(14189, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24)); // PlazmaDB

			// (альтернативные архивы прибора)
			this.DefineTable(new TableInfo(13472, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13473, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0)); // SpData3
			this.DefineTable(new TableInfo(13474, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13475, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0)); // SpData3

			// Each hour table is defined before the day and month tables that pass it as their
			// second argument. Tables[...] reads the parent back by its id, so the parent must
			// already be registered when the child is defined.
			this.DefineTable(new TableInfo(13479, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13480, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13479]); // SpData3
			this.DefineTable(new TableInfo(13481, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13479]); // SpData3
			this.DefineTable(new TableInfo(13485, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13486, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13485]); // SpData3
			this.DefineTable(new TableInfo(13487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13485]); // SpData3

			this.DefineTable(new TableInfo(13491, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13492, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13491]); // SpData3
			this.DefineTable(new TableInfo(13493, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13491]); // SpData3
			this.DefineTable(new TableInfo(13497, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13498, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13497]); // SpData3
			this.DefineTable(new TableInfo(13499, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13497]); // SpData3

			this.DefineTable(new TableInfo(13503, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13504, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13503]); // SpData3
			this.DefineTable(new TableInfo(13505, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13503]); // SpData3
			this.DefineTable(new TableInfo(13482, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13483, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13482]); // SpData3
			this.DefineTable(new TableInfo(13484, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13482]); // SpData3

			this.DefineTable(new TableInfo(13488, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13489, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13488]); // SpData3
			this.DefineTable(new TableInfo(13490, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13488]); // SpData3
			this.DefineTable(new TableInfo(13494, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13495, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13494]); // SpData3
			this.DefineTable(new TableInfo(13496, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13494]); // SpData3

			this.DefineTable(new TableInfo(13500, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13501, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13500]); // SpData3
			this.DefineTable(new TableInfo(13502, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13500]); // SpData3
			this.DefineTable(new TableInfo(13506, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13507, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13506]); // SpData3
			this.DefineTable(new TableInfo(13508, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13506]); // SpData3

			// The mass tables follow in channel order, with hour ids 13313, 13371, 13407, 13433
			// and 13458. The energy, volume, working-time and system groups below follow the same
			// pattern, matching the case groups in OnDefineTable.
			this.DefineTable(new TableInfo(13313, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13314, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13313]); // SpData3
			this.DefineTable(new TableInfo(13315, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13313]); // SpData3
			this.DefineTable(new TableInfo(13371, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13372, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13371]); // SpData3
			this.DefineTable(new TableInfo(13373, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13371]); // SpData3

			this.DefineTable(new TableInfo(13407, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13408, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13407]); // SpData3
			this.DefineTable(new TableInfo(13409, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13407]); // SpData3
			this.DefineTable(new TableInfo(13433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13433]); // SpData3
			this.DefineTable(new TableInfo(13435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13433]); // SpData3

			this.DefineTable(new TableInfo(13458, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13459, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13458]); // SpData3
			this.DefineTable(new TableInfo(13460, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13458]); // SpData3

			this.DefineTable(new TableInfo(13316, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13317, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13316]); // SpData3
			this.DefineTable(new TableInfo(13318, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13316]); // SpData3
			this.DefineTable(new TableInfo(13374, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13375, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13374]); // SpData3
			this.DefineTable(new TableInfo(13376, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13374]); // SpData3

			this.DefineTable(new TableInfo(13410, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13411, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13410]); // SpData3
			this.DefineTable(new TableInfo(13412, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13410]); // SpData3
			this.DefineTable(new TableInfo(13436, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13437, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13436]); // SpData3
			this.DefineTable(new TableInfo(13438, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13436]); // SpData3

			this.DefineTable(new TableInfo(13461, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13462, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13461]); // SpData3
			this.DefineTable(new TableInfo(13463, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13461]); // SpData3

			this.DefineTable(new TableInfo(13319, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13320, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13319]); // SpData3
			this.DefineTable(new TableInfo(13321, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13319]); // SpData3
			this.DefineTable(new TableInfo(13377, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13378, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13377]); // SpData3
			this.DefineTable(new TableInfo(13379, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13377]); // SpData3

			this.DefineTable(new TableInfo(13413, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13414, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13413]); // SpData3
			this.DefineTable(new TableInfo(13415, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13413]); // SpData3
			this.DefineTable(new TableInfo(13439, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13440, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13439]); // SpData3
			this.DefineTable(new TableInfo(13441, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13439]); // SpData3
			this.DefineTable(new TableInfo(13464, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13465, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13464]); // SpData3
			this.DefineTable(new TableInfo(13466, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13464]); // SpData3

			// The tит and tкт groups have no hour table. Here the day table is the root and only
			// the month table points to it, which is why OnDefineTable lists just two ids per
			// channel for them.
			this.DefineTable(new TableInfo(13322, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13323, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13322]); // SpData3
			this.DefineTable(new TableInfo(13380, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13381, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13380]); // SpData3
			this.DefineTable(new TableInfo(13416, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13417, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13416]); // SpData3
			this.DefineTable(new TableInfo(13442, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13443, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13442]); // SpData3
			this.DefineTable(new TableInfo(13467, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13468, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13467]); // SpData3

			this.DefineTable(new TableInfo(13324, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13325, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13324]); // SpData3
			this.DefineTable(new TableInfo(13382, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13383, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13382]); // SpData3
			this.DefineTable(new TableInfo(13418, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13419, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13418]); // SpData3
			this.DefineTable(new TableInfo(13444, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13445, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13444]); // SpData3
			this.DefineTable(new TableInfo(13469, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0)); // SpData3
			this.DefineTable(new TableInfo(13470, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13469]); // SpData3

			// These are the per-system tables for dMп (13331, 13389) and dWp (13334, 13392), one
			// hour, day and month triple for each of the two systems.
			this.DefineTable(new TableInfo(13331, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13332, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13331]); // SpData3
			this.DefineTable(new TableInfo(13333, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13331]); // SpData3
			this.DefineTable(new TableInfo(13389, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13390, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13389]); // SpData3
			this.DefineTable(new TableInfo(13391, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13389]); // SpData3

			this.DefineTable(new TableInfo(13334, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13335, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13334]); // SpData3
			this.DefineTable(new TableInfo(13336, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13334]); // SpData3
			this.DefineTable(new TableInfo(13392, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 840, 0)); // SpData3
			this.DefineTable(new TableInfo(13393, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 306, 0), Tables[13392]); // SpData3
			this.DefineTable(new TableInfo(13394, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[13392]); // SpData3
			#endregion

			// Задаем свойства, необходимые для корректной работы с базой данных.
			this.VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
			// Version and serial number are read with the same algorithm category. Their position
			// pairs differ only in the second element, and the values are passed on as given.
			this.VersionPositions = new int[] { 0xFF, 0 };
			this.SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
			this.SerialNumberPositions = new int[] { 0xFF, 2 };
		}

		/// <summary>
		/// Collects problems as flags, starting from Ok. Every failed check ORs in the same
		/// NoSettings flag. The result therefore shows only that something is missing or out of
		/// range, not which check failed, and several failures give the same value as one.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// A null from the name indexer counts as missing. Values arrive through
			// OnProcessEquipSettingResponses, so a setting the device never answered stays null
			// and trips this check.
			if (equipSettings["UnitCode1"] == null
				|| equipSettings["UnitCode2"] == null
				|| equipSettings["UnitCode3"] == null
				|| equipSettings["UnitCode4"] == null
				|| equipSettings["UnitCode5"] == null)
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// The integer indexer at positions 4 and 5 must lie in 0..23 and 1..28, both bounds
			// inclusive. For example, 24 at position 4 or 29 at position 5 adds NoSettings, while
			// 23 and 28 pass.
			if (equipSettings[4] < 0 || equipSettings[4] > 23)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings[5] < 1 || equipSettings[5] > 28)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Returns a one-second span only for params 13476, 13477 and 13478, and only when both
		/// settings and a table param are supplied. Every other param, and any call with null
		/// settings or no param, gets ArchiveTimeSpan.Empty. OnDefineTable adds no fields for these
		/// three ids.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			if (equipSettingsInfo != null && tableParamInfo.HasValue)
			{
				int paramId = tableParamInfo.Value.Id;
				switch (paramId)
				{
					case 13476:
					case 13477:
					case 13478:
						return ArchiveTimeSpan.FromTimes(0, 0, 1); // каждую секунду
				}
			}

			return ArchiveTimeSpan.Empty; // пусто
		}

		/// <summary>
		/// Routes the first value of each response by ParamId. The version and UnitCode1 to
		/// UnitCode3 go into the settings, the serial number and archive structures into TempData,
		/// and the two integer ids into Units4 and Units5. Responses whose ids have no case are
		/// parsed and then ignored, and a repeated id simply overwrites the earlier value.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (RequestDef request in responses)
			{
				// Parsing happens before the id switch, so every response is parsed, including
				// those whose ids match no case below.
				ResponseData responseData = ResponseData.Parse(request);
				switch (request.ParamId)
				{
					case 13300: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]; break;

					case 13085: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0]; break;

					case 13509: esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0]; break;
					case 75177: esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0]; break;
					case 75178: esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0]; break;
					case 13511: esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = responseData.Values[0]; break;
					case 13510: esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = responseData.Values[0]; break;
					// int.Parse throws FormatException on text that is not a whole number, such as
					// "7.0" or "". That exception leaves the remaining responses in the list
					// unprocessed.
					case 13098: esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(responseData.Values[0]); break;
					case 13099: esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(responseData.Values[0]); break;
				}
			}
		}

		/// <summary>
		/// Builds the field list of a table chosen by its ParamId. Every table that gets fields
		/// starts with a DateTime "Time" field. Mass, energy, volume and the dMп and dWп values go
		/// through DefineMakeTotal, while temperature, pressure and hour counters go through
		/// Fields.Add. The switch has no default, so an unlisted id ends with no fields.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			int paramId = args.Table.ParamId;
			switch (paramId)
			{
				#region часовой архив
				// The hour table holds Time, five fields per channel and, for channels 1 and 2
				// only, the two system fields: 1 + 5×5 + 2×2 = 30 fields. The system fields come
				// right after channel 1 and channel 2 instead of being grouped at the end.
				case 14187:
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// Тт1-5, Рт1-5, Mт1-5, Wт1-5, Voт1-5, dMп1-2, dWп1-2.
					for (int chNo = 1; chNo <= 5; chNo++)
					{
						// The MeasureParams key must match the constructor's name character for
						// character; the second argument is only the field caption. Pressure and
						// energy use a unit group rather than a fixed unit, so
						// GetTableFieldSettings resolves their unit from UnitCode1.
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tт" + chNo.ToString()], "Тт" + chNo.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт" + chNo.ToString()], "Рт" + chNo.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт" + chNo.ToString()], "Mт" + chNo.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wт" + chNo.ToString()], "Wт" + chNo.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот" + chNo.ToString()], "Voт" + chNo.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));

						// Here chNo doubles as the system number, which works because systems 1
						// and 2 are both defined. Raising this bound past 2 would look up names
						// such as "dMп3", which the constructor never defines.
						if (chNo <= 2)
						{
							args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dMп" + chNo.ToString()], "dMп" + chNo.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dWп" + chNo.ToString()], "dWп" + chNo.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
						}
					}
					break;
				#endregion

				#region суточный и месячный архивы
				// The day and month tables share one layout: Time, cold-water temperature and
				// pressure, seven fields per channel and the four system fields, giving 1 + 2 +
				// 5×7 + 4 = 42 fields. Unlike the hour layout, this one adds tит and tкт for each
				// channel.
				case 14188:
				case 14189:
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tхв"], "Tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

					// Тт1-5, Рт1-5, Mт1-5, Wт1-5, tит1-5, tкт1-5, Voт1-5, dMп1-2, dWп1-2.
					for (int chNo = 1; chNo <= 5; chNo++)
					{
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tт" + chNo.ToString()], "Тт" + chNo.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт" + chNo.ToString()], "Рт" + chNo.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт" + chNo.ToString()], "Mт" + chNo.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wт" + chNo.ToString()], "Wт" + chNo.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["tит" + chNo.ToString()], "tит" + chNo.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						// tкт has no measure param, so this field is created from its caption and
						// unit alone and has no link to a param.
						args.Fields.Add(new TableFieldInfo("tкт" + chNo.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот" + chNo.ToString()], "Voт" + chNo.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));

						if (chNo <= 2)
						{
							args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dMп" + chNo.ToString()], "dMп" + chNo.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dWп" + chNo.ToString()], "dWп" + chNo.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
						}
					}
					break;
				#endregion

				#region (альтернативные архивы прибора)

				// каналы: Тхв
				case 13472:
				case 13473:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// Each cold-water table carries only Time and one value, and the day and month
					// ids share the same layout.
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: Рхв
				case 13474:
				case 13475:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: Тт1-5
				// теплосистема 1: Тт1
				case 13479:
				case 13480:
				case 13481:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// Each temperature case group covers one channel's hour, day and month tables,
					// so the three tables of a group have the same two fields. The group ids must
					// match the triples defined in the constructor.
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tт1"], "Тт1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: Тт2
				case 13485:
				case 13486:
				case 13487:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tт2"], "Тт2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 3: Тт3
				case 13491:
				case 13492:
				case 13493:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tт3"], "Тт3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 4: Тт4
				case 13497:
				case 13498:
				case 13499:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tт4"], "Тт4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 5: Тт5
				case 13503:
				case 13504:
				case 13505:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tт5"], "Тт5", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: Рт1-5
				// теплосистема 1: Pт1
				case 13482:
				case 13483:
				case 13484:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// Pressure fields keep the unit group, so their unit follows UnitCode1: MPa
					// for "0" and "2", kgf/cm2 for "1".
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт1"], "Pт1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: Pт2
				case 13488:
				case 13489:
				case 13490:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт2"], "Pт2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 3: Pт3
				case 13494:
				case 13495:
				case 13496:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт3"], "Pт3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 4: Pт4
				case 13500:
				case 13501:
				case 13502:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт4"], "Pт4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 5: Pт5
				case 13506:
				case 13507:
				case 13508:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт5"], "Pт5", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: Мт1-5
				// теплосистема 1: Мт1
				case 13313:
				case 13314:
				case 13315:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// Mass is registered through DefineMakeTotal, just as it is in the combined
					// hour, day and month tables, so the single-channel tables handle this field
					// the same way as the wide ones.
					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт1"], "Mт1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: Мт2
				case 13371:
				case 13372:
				case 13373:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт2"], "Mт2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 3: Мт3
				case 13407:
				case 13408:
				case 13409:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт3"], "Mт3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 4: Мт4
				case 13433:
				case 13434:
				case 13435:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт4"], "Mт4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 5: Мт5
				case 13458:
				case 13459:
				case 13460:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт5"], "Mт5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: Wт1-5
				// теплосистема 1: Wт1
				case 13316:
				case 13317:
				case 13318:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// Energy fields use the thermal-energy unit group, so GetTableFieldSettings
					// gives them GJ, Gcal or MWh according to UnitCode1.
					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wт1"], "Wт1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: Wт2
				case 13374:
				case 13375:
				case 13376:
					#region code
					//Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wт2"], "Wт2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 3: Wт3
				case 13410:
				case 13411:
				case 13412:
					#region code
					//Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wт3"], "Wт3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 4: Wт4
				case 13436:
				case 13437:
				case 13438:
					#region code
					//Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wт4"], "Wт4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 5: Wт5
				case 13461:
				case 13462:
				case 13463:
					#region code
					//Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wт5"], "Wт5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: Vот1-5
				// теплосистема 1: Vот1
				case 13319:
				case 13320:
				case 13321:
					#region code
					//Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// The volume field comes from the "Vот" param of the channel and uses a fixed
					// cubic-metre unit, so UnitCode1 has no effect on it.
					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот1"], "Vот1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: Vот2
				case 13377:
				case 13378:
				case 13379:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот2"], "Vот2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 3: Vот3
				case 13413:
				case 13414:
				case 13415:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот3"], "Vот3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 4: Vот4
				case 13439:
				case 13440:
				case 13441:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот4"], "Vот4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 5: Vот5
				case 13464:
				case 13465:
				case 13466:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vот5"], "Vот5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: tит1-5
				// теплосистема 1: tит1
				case 13322:
				case 13323:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// The working-time groups have only two ids each, matching the day and month
					// tables from the constructor. There is no hour table for tит or tкт.
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["tит1"], "tит1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: tит2
				case 13380:
				case 13381:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["tит2"], "tит2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 3: tит3
				case 13416:
				case 13417:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["tит3"], "tит3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 4: tит4
				case 13442:
				case 13443:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["tит4"], "tит4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 5: tит5
				case 13467:
				case 13468:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["tит5"], "tит5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;

				// каналы: tкт1-5
				// теплосистема 1: tкт1
				case 13324:
				case 13325:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// The caption is the only thing that identifies this value, since no measure
					// param backs tкт. It must match the caption used in the day and month layout
					// above.
					args.Fields.Add(new TableFieldInfo("tкт1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: tкт2
				case 13382:
				case 13383:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo("tкт2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 3: tкт3
				case 13418:
				case 13419:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo("tкт3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 4: tкт4
				case 13444:
				case 13445:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo("tкт4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 5: tкт5
				case 13469:
				case 13470:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.Fields.Add(new TableFieldInfo("tкт5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					#endregion
					break;

				// теплосистемы: dМп1-2
				// теплосистема 1: dМп1
				case 13331:
				case 13332:
				case 13333:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					// In these system-level tables the number in the key is the system number, 1
					// or 2. The field uses the same name as in the combined tables.
					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dMп1"], "dMп1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: dМп2
				case 13389:
				case 13390:
				case 13391:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dMп2"], "dMп2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистемы: dWп1-2
				// теплосистема 1: dWп1
				case 13334:
				case 13335:
				case 13336:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dWп1"], "dWп1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					#endregion
					break;
				// теплосистема 2: dWп2
				case 13392:
				case 13393:
				case 13394:
					#region code
					// Time (data)
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["dWп2"], "dWп2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
					#endregion
					break;
				#endregion

				#region параметры без полей архива
				// The ids from here to the end of the region end in break without adding any
				// field. They include the sysDM and sysDW ids and the ids of channels 2 to 5 from
				// the constructor's arrays, together with the status word 13471 and the three ids
				// that OnGetTableSpan treats as one-second values.
				case 13326:
				case 13327:
				case 13328:
				case 13329:
				case 13330:
				case 13337:
				case 13338:
				case 13339:
				case 13340:
				case 13341:
				case 13342:
				case 13343:
				case 13344:
				case 13345:
				case 13346:
				case 13347:
				case 13348:
				case 13349:
				case 13350:
				case 13351:
				case 13352:
				case 13353:
				case 13354:
				case 13355:
				case 13356:
				case 13357:
				case 13358:
				case 13359:
				case 13360:
				case 13361:
				case 13362:
				case 13363:
				case 13364:
				case 13365:
				case 13366:
				case 13367:
				case 13368:
				case 13369:
				case 13370:
				case 13384:
				case 13385:
				case 13386:
				case 13387:
				case 13388:
				case 13395:
				case 13396:
				case 13397:
				case 13398:
				case 13399:
				case 13400:
				case 13401:
				case 13402:
				case 13403:
				case 13404:
				case 13405:
				case 13406:
				case 13420:
				case 13421:
				case 13422:
				case 13423:
				case 13424:
				case 13425:
				case 13426:
				case 13427:
				case 13428:
				case 13429:
				case 13430:
				case 13431:
				case 13432:
				case 13446:
				case 13447:
				case 13448:
				case 13449:
				case 13450:
				case 13451:
				case 13452:
				case 13453:
				case 13454:
				case 13455:
				case 13456:
				case 13457:

				// системное состояние
				case 13471:

				// текущие значения
				case 13476:
				case 13477:
				case 13478:
					break;
				#endregion
			}
		}

		/// <summary>
		/// Resolves the display unit of fields declared with a unit group, based on the stored
		/// UnitCode1. Returns null when Settings or its unit group is missing, when the group is
		/// neither thermal energy nor pressure, or when UnitCode1 is null or anything other than
		/// "0", "1" or "2".
		/// </summary>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
			{
				if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
				{
					switch (equipSettings["UnitCode1"])
					{
						// With UnitCode1 = "2", energy fields get megawatt-hours here and pressure
						// fields get megapascals below, matching the list text registered for key
						// "2" in the constructor.
						case "0":
							return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);

						case "1":
							return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);

						case "2":
							return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
					}
				}
				else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
				{
					switch (equipSettings["UnitCode1"])
					{
						// Codes "0" and "2" both map pressure to megapascals; only "1" switches
						// pressure to kgf/cm2.
						case "0":
						case "2":
							return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
						case "1":
							return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Decodes the status word only when it is a current value, is a non-empty string and
		/// belongs to the "Сост" group. In every other case the method returns null, so no event
		/// bits are reported.
		/// </summary>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			if (isCurrentValue)
			{
				string value = val as string;
				if (value != null && value.Length > 0)
				{
					if (equipEventGroup.Name == "Сост")
					{
						// The whole string must consist of the digits 0 to 4; any other character
						// produces no bits at all. Even characters beyond the eighth are checked
						// here, though they are never mapped.
						if (value.All(c => c == '0' || c == '1' || c == '2' || c == '3' || c == '4'))
						{
							BitNumberArray items = new BitNumberArray();
							// Character j maps to bit j, and a bit is set only for '2' or '4', so
							// '1' and '3' leave it clear. For "02001400", bits 1 and 5 are set,
							// which OnGetEquipEvents names pipeline 2 and main 1. A string shorter
							// than eight characters sets only as many positions as it has
							// characters.
							for (int j = 0; j < 8 && j < value.Length; j++)
							{
								if (value[j] == '2' || value[j] == '4')
									items[j] = true;
							}

							return new EquipEventBitNumberGroup(equipEventGroup, items);
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Declares the eight bits of the "Сост" group. Bits 0 to 4 are failures tied to channels 1
		/// to 5, bits 5 and 6 are failures tied to systems 1 and 2, and bit 7 carries no linked
		/// object. First throws InvalidOperationException when no item has the requested number, so
		/// these lookups rely on the constructor having defined channels 1 to 5 and systems 1 and
		/// 2.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == "Сост")
			{
				args.DefineEquipEvent(0, "Нештатная ситуация(ии) в трубопроводе 1")
					.DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(c => c.Number == 1));

				args.DefineEquipEvent(1, "Нештатная ситуация(ии) в трубопроводе 2")
					.DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(c => c.Number == 2));

				args.DefineEquipEvent(2, "Нештатная ситуация(ии) в трубопроводе 3")
					.DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(c => c.Number == 3));

				args.DefineEquipEvent(3, "Нештатная ситуация(ии) в трубопроводе 4")
					.DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(c => c.Number == 4));

				args.DefineEquipEvent(4, "Нештатная ситуация(ии) в трубопроводе 5")
					.DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(c => c.Number == 5));

				// From bit 5 on, the lookups switch from MeasureChannels to MeasureSystems and the
				// meaning switches to Failure_System. The lambda parameter is still named c.
				args.DefineEquipEvent(5, "Нештатная ситуация(ии) в магистрали 1")
					.DefineMeaning(CommonEventTypeEnum.Failure_System, this.MeasureSystems.First(c => c.Number == 1));

				args.DefineEquipEvent(6, "Нештатная ситуация(ии) в магистрали 2")
					.DefineMeaning(CommonEventTypeEnum.Failure_System, this.MeasureSystems.First(c => c.Number == 2));

				// Bit 7 gets only a caption. Without a DefineMeaning call, it is not tied to any
				// channel or system.
				args.DefineEquipEvent(7, "Системные НС(аппаратные средства прибора или датчики холодной воды)");
			}
		}
	}
}
