/*
 * Describes one gas-metering device type to the surrounding framework and then answers the
 * framework's callbacks for it. The constructor builds the model: capability flags, connection
 * type, device settings, online parameters, one measure system with three pipeline channels, and a
 * set of time-keyed archive tables. The overrides rely on that model by name or number: settings
 * responses are routed by parameter id, OnDefineTable fills each archive's fields from
 * MeasureParams keys, GetTableFieldSettings picks units from the UnitCode1 setting, and the
 * status-word methods turn a digit string into event bits tied to channels and the system. Because
 * of this, the constructor must run to completion before any override is used, and every parameter
 * name or channel number used in an override must exist in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о типе прибора СПГ762
	/// </summary>
	public sealed class EquipTypeInfo_SPG762 : EquipTypeInfoSpData3
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="settings"></param>
		internal EquipTypeInfo_SPG762(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// The device is declared with two capability flags, Params and Archives, combined with
			// a bitwise OR.
			this.Capability = EquipTypeCapabilityEnum.Params
				| EquipTypeCapabilityEnum.Archives;

			// Registers ASDV as the connection type for the All case value.
			this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			// Версия
			this.DefineSettings(new EquipSettingParam(15042, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)
				).ReadOnly = true;

			// Код 1 - Единицы измерения
			EquipSettingParam prm = this.DefineSettings(new EquipSettingParam(14909, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения", EquipSettingParamValueTypeEnum.List));
			// The four two-character keys here are the same codes switched on in
			// GetTableFieldSettings. Adding a code here without a matching case there makes that
			// method fall through and return null for every unit group.
			prm.values.Add("00", "МДж, МПа, м3, кг");
			prm.values.Add("10", "ккал, кгс/см2, м3, кг");
			prm.values.Add("01", "МДж, МПа, 1000*м3, т");
			prm.values.Add("11", "ккал, кгс/см2, 1000*м3, т");

			// Заводской номер прибора
			this.DefineSettings(new EquipSettingParam(14894, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			// Структура суточного архива
			this.DefineSettings(new EquipSettingParam(15530, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива")
				).Visible = false;

			// Структура часового архива
			this.DefineSettings(new EquipSettingParam(15529, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива")
				).Visible = false;

			// Код 2 - Контрактный час
			this.DefineSettings(new EquipSettingParam(14906, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный час"));

			// Код 3 - Контрактный день
			this.DefineSettings(new EquipSettingParam(14907, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день"));

			this.SchemeSystemType = SchemeSystemTypeEnum.GS;

			// Each array holds three device parameter ids, one per pipeline, and is indexed by the
			// pipeline number minus one in the loop below. For example, pipeline 2 takes
			// arr_Tt[1], which is 15065. The arrays must keep three entries to match the loop
			// bound of 3.
			int[] arr_Tt = new int[] { 15064, 15065, 15066 };
			int[] arr_Pt = new int[] { 15058, 15059, 15060 };
			int[] arr_Vt = new int[] { 15079, 15080, 15081 };
			int[] arr_Vot = new int[] { 15082, 15083, 15084 };
			int[] arr_Mt = new int[] { 15076, 15077, 15078 };
			int[] arr_Gt = new int[] { 15067, 15068, 15069 };
			int[] arr_Qt = new int[] { 15073, 15074, 15075 };
			int[] arr_Qot = new int[] { 15070, 15071, 15072 };

			// Онлайн

			this.DefineMeasureParam(new MeasureParam("Time", 77518, CommonParamEnum.DateTime));
			// The ids 14906 and 14907 are also the ids of the UnitCode2 and UnitCode3 settings and
			// of two cases in OnProcessEquipSettingResponses. The same device value is therefore
			// read both as an online parameter and as a setting.
			this.DefineMeasureParam(new MeasureParam("ContractTime", 14906, CommonParamEnum.ContractTime));
			this.DefineMeasureParam(new MeasureParam("ContractDay", 14907, CommonParamEnum.ContractDay));
			// The name "Сост" is the key for the MeasureParams lookup just below. It is also the
			// event group name matched as a string in OnGetEquipGroupValues and OnGetEquipEvents,
			// so all of these must be renamed together.
			this.DefineMeasureParam(new MeasureParam("Сост", 15027, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));

			// This must follow the DefineMeasureParam call above, because the MeasureParams
			// indexer can only find "Сост" after it has been defined.
			this.DefineEquipEventGroup(MeasureParams["Сост"],
				new EquipEventGroup("Сост", BitNumberStyleEnum.BitNumber));

			// The system is given number 1. OnGetEquipEvents later looks it up with Number == 1,
			// so changing this number breaks bit 3 of the status word.
			MeasureSystem msSys1 = new MeasureSystem(1, string.Format("ИС {0}", 1));
			this.DefineMeasureSystem(msSys1);

			// tпр is defined with no device parameter id, only a common parameter type.
			// OnDefineTable still adds it to archive fields by this name.
			this.DefineMeasureParam(new MeasureParam(msSys1, "tпр", CommonParamEnum.TimeIdlePowerLack));
			// Vп1 and Mп1 end in 1 because OnDefineTable builds their keys as "Vп" + i and "Mп" +
			// i only when i is 1.
			this.DefineMeasureParam(new MeasureParam(msSys1, "Vп1", 15189, CommonParamEnum.VolumeStandartGas));
			this.DefineMeasureParam(new MeasureParam(msSys1, "Mп1", 15162, CommonParamEnum.WeightConsumedGas));

			// Every pipeline channel created in the loop below belongs to this single group number
			// 1.
			MeasureChannelGroup msGrTrub = new MeasureChannelGroup(1, "Трубопровод");
			this.DefineMeasureChannelGroup(msGrTrub);

			// The loop creates channels numbered 1 to 3, each attached to msSys1. Every parameter
			// name gets the channel number as a suffix, so channel 2 yields "Тт2", "Pт2" and so
			// on. OnDefineTable and OnGetEquipEvents depend on exactly these suffixed names and
			// numbers.
			for (int i = 1; i <= 3; i++)
			{
				MeasureChannel msTrub = new MeasureChannel(msGrTrub, i, string.Format("Трубопровод {0}", i), msSys1, SchemeChannelTypeEnum.GS);
				this.DefineMeasureChannel(msTrub);

				// tот and tит are defined without a device id, the same way as tпр, and appear
				// only as archive fields.
				this.DefineMeasureParam(new MeasureParam(msTrub, "tот" + i.ToString()));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Тт" + i.ToString(), arr_Tt[i - 1], CommonParamEnum.Temperature));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Pт" + i.ToString(), arr_Pt[i - 1], CommonParamEnum.Pressure));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Vт" + i.ToString(), arr_Vt[i - 1], CommonParamEnum.VolumeStandart));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Vот" + i.ToString(), arr_Vot[i - 1], CommonParamEnum.VolumeWork));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Mт" + i.ToString(), arr_Mt[i - 1], CommonParamEnum.Weight));
				this.DefineMeasureParam(new MeasureParam(msTrub, "tит" + i.ToString(), CommonParamEnum.TimeWorkChannel));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Gт" + i.ToString(), arr_Gt[i - 1], CommonParamEnum.ExpenseWeight));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Qт" + i.ToString(), arr_Qt[i - 1], CommonParamEnum.ExpenseVolumeStandart));
				this.DefineMeasureParam(new MeasureParam(msTrub, "Qот" + i.ToString(), arr_Qot[i - 1], CommonParamEnum.ExpenseVolumeWork));
			}

			// Архивы

			// Часовой архив ИС 1
			this.DefineTable(new TableInfo(15172, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 40));
			// Суточный архив ИС 1
			this.DefineTable(new TableInfo(15173, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366));
			// Месячный архив ИС 1
			this.DefineTable(new TableInfo(15174, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));

			// Десятиминутный архив трубопроводов ИС 1
			this.DefineTable(new TableInfo(15171, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0));

			// Трубопровод 1

			// Суточный архив трубопровода 1
			this.DefineTable(new TableInfo(15033, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0));
			// Десятиминутный архив трубопровода 1
			this.DefineTable(new TableInfo(15034, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15033]);
			// Месячный архив трубопровода 1
			this.DefineTable(new TableInfo(15035, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15033]);
			// Часовой архив трубопровода 1
			this.DefineTable(new TableInfo(15094, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 1
			this.DefineTable(new TableInfo(15097, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15094]);
			// Десятиминутный архив трубопровода 1
			this.DefineTable(new TableInfo(15100, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15094]);
			// Месячный архив трубопровода 1
			this.DefineTable(new TableInfo(15103, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15094]);

			// Трубопровод 2

			// Часовой архив трубопровода 2
			this.DefineTable(new TableInfo(15095, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 2
			this.DefineTable(new TableInfo(15098, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15095]);
			// Десятиминутный архив трубопровода 2
			this.DefineTable(new TableInfo(15101, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15095]);
			// Месячный архив трубопровода 2
			this.DefineTable(new TableInfo(15104, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15095]);

			// Трубопровод 3

			// Часовой архив трубопровода 3
			this.DefineTable(new TableInfo(15096, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 3
			this.DefineTable(new TableInfo(15099, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15096]);
			// Десятиминутный архив трубопровода 3
			this.DefineTable(new TableInfo(15102, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15096]);
			// Месячный архив трубопровода 3
			this.DefineTable(new TableInfo(15105, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15096]);

			// Трубопровод 4

			// Часовой архив трубопровода 4
			this.DefineTable(new TableInfo(15106, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 4
			this.DefineTable(new TableInfo(15109, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15106]);
			// Десятиминутный архив трубопровода 4
			this.DefineTable(new TableInfo(15112, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15106]);
			// Месячный архив трубопровода 4
			this.DefineTable(new TableInfo(15115, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15106]);

			// Трубопровод 5

			// Часовой архив трубопровода 5
			this.DefineTable(new TableInfo(15107, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 5
			this.DefineTable(new TableInfo(15110, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15107]);
			// Десятиминутный архив трубопровода 5
			this.DefineTable(new TableInfo(15113, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15107]);
			// Месячный архив трубопровода 5
			this.DefineTable(new TableInfo(15116, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15107]);

			// Трубопровод 6

			// Часовой архив трубопровода 6
			this.DefineTable(new TableInfo(15108, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 6
			this.DefineTable(new TableInfo(15111, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15108]);
			// Десятиминутный архив трубопровода 6
			this.DefineTable(new TableInfo(15114, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15108]);
			// Месячный архив трубопровода 6
			this.DefineTable(new TableInfo(15117, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15108]);

			// Трубопровод 7

			// Часовой архив трубопровода 7
			this.DefineTable(new TableInfo(15118, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 7
			this.DefineTable(new TableInfo(15121, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15118]);
			// Десятиминутный архив трубопровода 7
			this.DefineTable(new TableInfo(15124, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15118]);
			// Месячный архив трубопровода 7
			this.DefineTable(new TableInfo(15127, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15118]);

			// Трубопровод 8

			// Часовой архив трубопровода 8
			this.DefineTable(new TableInfo(15119, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 8
			this.DefineTable(new TableInfo(15122, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15119]);
			// Десятиминутный архив трубопровода 8
			this.DefineTable(new TableInfo(15125, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15119]);
			// Месячный архив трубопровода 8
			this.DefineTable(new TableInfo(15128, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15119]);

			// Трубопровод 9

			// Часовой архив трубопровода 9
			this.DefineTable(new TableInfo(15120, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 9
			this.DefineTable(new TableInfo(15123, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15120]);
			// Десятиминутный архив трубопровода 9
			this.DefineTable(new TableInfo(15126, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15120]);
			// Месячный архив трубопровода 9
			this.DefineTable(new TableInfo(15129, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15120]);

			// Трубопровод 10

			// Часовой архив трубопровода 10
			this.DefineTable(new TableInfo(15130, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 10
			this.DefineTable(new TableInfo(15133, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15130]);
			// Десятиминутный архив трубопровода 10
			this.DefineTable(new TableInfo(15136, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15130]);
			// Месячный архив трубопровода 10
			this.DefineTable(new TableInfo(15139, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15130]);

			// Трубопровод 11

			// Часовой архив трубопровода 11
			this.DefineTable(new TableInfo(15131, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 11
			this.DefineTable(new TableInfo(15134, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15131]);
			// Десятиминутный архив трубопровода 11
			this.DefineTable(new TableInfo(15137, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15131]);
			// Месячный архив трубопровода 11
			this.DefineTable(new TableInfo(15140, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15131]);

			// Трубопровод 12

			// Часовой архив трубопровода 12
			this.DefineTable(new TableInfo(15132, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив трубопровода 12
			this.DefineTable(new TableInfo(15135, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15132]);
			// Десятиминутный архив трубопровода 12
			this.DefineTable(new TableInfo(15138, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15132]);
			// Месячный архив трубопровода 12
			this.DefineTable(new TableInfo(15141, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15132]);

			// Трубопровод 13

			// Суточный архив трубопровода 13
			this.DefineTable(new TableInfo(15142, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0));
			// Десятиминутный архив трубопровода 13
			this.DefineTable(new TableInfo(15145, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15142]);
			// Месячный архив трубопровода 13
			this.DefineTable(new TableInfo(15148, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15142]);

			// Трубопровод 14

			// Суточный архив трубопровода 14
			this.DefineTable(new TableInfo(15143, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0));
			// Десятиминутный архив трубопровода 14
			this.DefineTable(new TableInfo(15146, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15143]);
			// Месячный архив трубопровода 14
			this.DefineTable(new TableInfo(15149, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15143]);

			// Трубопровод 15

			// Суточный архив трубопровода 15
			this.DefineTable(new TableInfo(15144, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0));
			// Десятиминутный архив трубопровода 15
			this.DefineTable(new TableInfo(15147, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15144]);
			// Месячный архив трубопровода 15
			this.DefineTable(new TableInfo(15150, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15144]);

			// Трубопровод 16

			// Суточный архив трубопровода 16
			this.DefineTable(new TableInfo(15151, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0));
			// Десятиминутный архив трубопровода 16
			this.DefineTable(new TableInfo(15154, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15151]);
			// Месячный архив трубопровода 16
			this.DefineTable(new TableInfo(15157, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15151]);

			// Трубопровод 17

			// Суточный архив трубопровода 17
			this.DefineTable(new TableInfo(15152, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0));
			// Десятиминутный архив трубопровода 17
			this.DefineTable(new TableInfo(15155, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15152]);
			// Месячный архив трубопровода 17
			this.DefineTable(new TableInfo(15158, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15152]);

			// Трубопровод 18

			// Суточный архив трубопровода 18
			this.DefineTable(new TableInfo(15153, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0));
			// Десятиминутный архив трубопровода 18
			this.DefineTable(new TableInfo(15156, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15153]);
			// Месячный архив трубопровода 18
			this.DefineTable(new TableInfo(15159, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15153]);

			// Потребитель 1

			// Часовой архив потребителя 1
			this.DefineTable(new TableInfo(15163, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив потребителя 1
			this.DefineTable(new TableInfo(15164, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15163]);
			// Десятиминутный архив потребителя 1
			this.DefineTable(new TableInfo(15165, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15163]);
			// Месячный архив потребителя 1
			this.DefineTable(new TableInfo(15166, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15163]);

			// Потребитель 2

			// Часовой архив потребителя 2
			this.DefineTable(new TableInfo(15167, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 24 * 40, 0));
			// Суточный архив потребителя 2
			this.DefineTable(new TableInfo(15168, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[15167]);
			// Десятиминутный архив потребителя 2
			this.DefineTable(new TableInfo(15169, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), this.Tables[15167]);
			// Месячный архив потребителя 2
			this.DefineTable(new TableInfo(15170, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[15167]);

			// Алгоритм чтения версии прибора
			this.VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
			// The version is read by the SpData3 algorithm with the position pair {255, 0}. The
			// meaning of the pair lies in that algorithm.
			this.VersionPositions = new int[] { 255, 0 };

			// Алгоритм чтения серийного номера прибора
			this.SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
			// The serial number uses the same algorithm and the same first position, 255, but
			// takes 2 as the second element instead of 0.
			this.SerialNumberPositions = new int[] { 255, 2 };
		}

		/// <summary>
		/// Переопределяемый метод. Проверка настроек прибора на корректность
		/// </summary>
		/// <param name="equipSettings"></param>
		/// <param name="checkReason"></param>
		/// <returns></returns>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Checks add flags to this value with OR, so it stays Ok only when every check below
			// passes.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// The indexer is read by setting name. A missing value for any of the three codes
			// marks the settings as incomplete.
			if (equipSettings["UnitCode1"] == null ||
				equipSettings["UnitCode2"] == null ||
				equipSettings["UnitCode3"] == null)
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// The value at index 2 must lie in 0..23 inclusive. For example, 24 or -1 adds
			// NoSettings.
			if (equipSettings[2] < 0 || equipSettings[2] > 23)
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// The value at index 3 must lie in 1..28 inclusive. For example, 0 or 29 adds
			// NoSettings.
			if (equipSettings[3] < 1 || equipSettings[3] > 28)
			{
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			// Several failures set the same NoSettings flag, so the result does not show which
			// check failed or how many did.
			return result;
		}

		/// <summary>
		/// Переопределяемый метод обработки запрошенных настроек прибора
		/// </summary>
		/// <param name="esProcessInfo"></param>
		/// <param name="responses"></param>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Each response is handled on its own, in list order. Parameter ids that have no case
			// below are skipped silently, because the switch has no default branch.
			foreach (RequestDef resp in responses)
			{
				// Each response is parsed first, and only the first parsed value is used in every
				// case below.
				ResponseData respData = ResponseData.Parse(resp);

				switch (resp.ParamId)
				{
					case 15042: // Версия
						// Version and UnitCode1 are stored as named settings, so
						// OnCheckEquipSettings and GetTableFieldSettings can read them later
						// through the same indexer.
						esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
						break;

					// Байты заводского номера
					case 14894:
						// The serial number and the two archive-structure values go to TempData
						// rather than to named settings, unlike Version and UnitCode1.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
						break;

					// Код 1 - Единицы измерения
					case 14909:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
						break;

					// Структура суточного архива
					case 15530:
						esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = respData.Values[0];
						break;

					// Структура часового архива
					case 15529:
						esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = respData.Values[0];
						break;

					// Код 2 - Контрактный час
					case 14906:
						// int.Parse throws on text that is not an integer or is null. Such an
						// exception leaves the foreach, so any responses after it in the list are
						// not processed.
						esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(respData.Values[0]);
						break;

					// Код 3 - Контрактный день
					case 14907:
						esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(respData.Values[0]);
						break;
				}
			}
		}

		/// <summary>
		/// Переопределяемый метод. Возвращает интервал времени для таблицы архива.
		/// </summary>
		/// <param name="equipSettingsInfo"></param>
		/// <param name="tableInfo"></param>
		/// <param name="tableParamInfo"></param>
		/// <returns></returns>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			// A span is returned only when settings are given and a table parameter is present.
			// Otherwise, and for any id not listed below, the result is ArchiveTimeSpan.Empty.
			if (equipSettingsInfo != null && tableParamInfo.HasValue)
			{
				int tableParamId = tableParamInfo.Value.Id;

				// Exactly these four table parameter ids receive the span built by FromTimes(0, 0,
				// 1).
				if (tableParamId == 15038 ||
					tableParamId == 15039 ||
					tableParamId == 15040 ||
					tableParamId == 15041)
				{
					return ArchiveTimeSpan.FromTimes(0, 0, 1);
				}
			}

			return ArchiveTimeSpan.Empty;
		}

		/// <summary>
		/// Переопределяемый метод. Обработчик события, возникающего при определении состава архива.
		/// </summary>
		/// <param name="args"></param>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// Dispatch uses the table's ParamId, which is the first argument given to TableInfo in
			// the constructor. An id with no case below leaves the field list unchanged.
			int paramId = args.Table.ParamId;

			switch (paramId)
			{
				// Часовой архив ИС 1
				case 15172:
					// Every layout in this method starts with a Time field of type DateTime before
					// any measured values.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

					for (int i = 1; i <= 3; i++)
					{
						// Accumulated values, such as the tот, tит and tпр times and the volumes
						// and masses, go through DefineMakeTotal. Temperature and pressure are
						// added directly to Fields. Every name used here must exist in
						// MeasureParams, which the constructor fills.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот" + i.ToString()],
							"tот" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт" + i.ToString()],
							"Тт" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + i.ToString()],
							"Pт" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vт" + i.ToString()],
							"Vт" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт" + i.ToString()],
							"Mт" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));

						// This is true only on the first pass, so Vп1 and Mп1 are added once,
						// right after channel 1's fields. No keys with suffix 2 or 3 are defined
						// for them.
						if (i <= 1)
						{
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп" + i.ToString()],
								"Vп" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп" + i.ToString()],
								"Mп" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
						}
					}

					// Compared with the layouts below, this one has no tпр field and no tит
					// fields.
					break;

				// Десятиминутный архив трубопроводов ИС 1
				case 15171:

				// Суточный архив ИС 1
				case 15173:

				// Месячный архив ИС 1
				case 15174:
					// The three ids share one layout by case fall-through. It adds tпр after Time,
					// and each channel gets tит as well as the fields used by the hourly layout
					// above.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tпр"],
						"tпр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

					for (int i = 1; i <= 3; i++)
					{
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот" + i.ToString()],
							"tот" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["Тт" + i.ToString()],
							"Тт" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + i.ToString()],
							"Pт" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vт" + i.ToString()],
							"Vт" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт" + i.ToString()],
							"Mт" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит" + i.ToString()],
							"tит" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

						if (i <= 1)
						{
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп" + i.ToString()],
								"Vп" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп" + i.ToString()],
								"Mп" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
						}
					}

					break;

				// Часовой архив трубопровода 2
				case 15094:

				// Суточный архив трубопровода 2
				case 15097:

				// Десятиминутный архив трубопровода 2
				case 15100:

				// Месячный архив трубопровода 2
				case 15103:
					// From here on, each group of table ids gets one value field besides Time. For
					// example, ids 15094, 15097, 15100 and 15103 all carry only Тт1, with its unit
					// fixed to Celsius.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Тт1"],
						"Тт1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 3
				case 15095:

				// Суточный архив трубопровода 3
				case 15098:

				// Десятиминутный архив трубопровода 3
				case 15101:

				// Месячный архив трубопровода 3
				case 15104:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Тт2"],
						"Тт2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 4
				case 15096:

				// Суточный архив трубопровода 4
				case 15099:

				// Десятиминутный архив трубопровода 4
				case 15102:

				// Месячный архив трубопровода 4
				case 15105:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Тт3"],
						"Тт3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 5
				case 15106:

				// Суточный архив трубопровода 5
				case 15109:

				// Десятиминутный архив трубопровода 5
				case 15112:

				// Месячный архив трубопровода 5
				case 15115:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					// Pressure fields carry a unit group rather than a fixed unit, so
					// GetTableFieldSettings resolves their actual unit from UnitCode1.
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pт1"],
						"Pт1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 6
				case 15107:

				// Суточный архив трубопровода 6
				case 15110:

				// Десятиминутный архив трубопровода 6
				case 15113:

				// Месячный архив трубопровода 6
				case 15116:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pт2"],
						"Pт2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 7
				case 15108:

				// Суточный архив трубопровода 7
				case 15111:

				// Десятиминутный архив трубопровода 7
				case 15114:

				// Месячный архив трубопровода 7
				case 15117:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pт3"],
						"Pт3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 8
				case 15118:

				// Суточный архив трубопровода 8
				case 15121:

				// Десятиминутный архив трубопровода 8
				case 15124:

				// Месячный архив трубопровода 8
				case 15127:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					// Volume fields are totals with the Volume unit group, which
					// GetTableFieldSettings may map to a multiplied cubic-meter unit.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vт1"],
						"Vт1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 9
				case 15119:

				// Суточный архив трубопровода 9
				case 15122:

				// Десятиминутный архив трубопровода 9
				case 15125:

				// Месячный архив трубопровода 9
				case 15128:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vт2"],
						"Vт2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 10
				case 15120:

				// Суточный архив трубопровода 10
				case 15123:

				// Десятиминутный архив трубопровода 10
				case 15126:

				// Месячный архив трубопровода 10
				case 15129:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vт3"],
						"Vт3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 11
				case 15130:

				// Суточный архив трубопровода 11
				case 15133:

				// Десятиминутный архив трубопровода 11
				case 15136:

				// Месячный архив трубопровода 11
				case 15139:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт1"],
						"Mт1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 12
				case 15131:

				// Суточный архив трубопровода 12
				case 15134:

				// Десятиминутный архив трубопровода 12
				case 15137:

				// Месячный архив трубопровода 12
				case 15140:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт2"],
						"Mт2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
					break;

				// Часовой архив трубопровода 13
				case 15132:

				// Суточный архив трубопровода 13
				case 15135:

				// Десятиминутный архив трубопровода 13
				case 15138:

				// Месячный архив трубопровода 13
				case 15141:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт3"],
						"Mт3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
					break;

				// Суточный архив трубопровода 14
				case 15142:

				// Десятиминутный архив трубопровода 14
				case 15145:

				// Месячный архив трубопровода 14
				case 15148:
					// tит fields carry a fixed Hour unit. Only Pressure, Weight and Volume groups
					// get settings from GetTableFieldSettings.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит1"],
						"tит1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					break;

				// Суточный архив трубопровода 15
				case 15143:

				// Десятиминутный архив трубопровода 15
				case 15146:

				// Месячный архив трубопровода 15
				case 15149:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит2"],
						"tит2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					break;

				// Суточный архив трубопровода 16
				case 15144:

				// Десятиминутный архив трубопровода 16
				case 15147:

				// Месячный архив трубопровода 16
				case 15150:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит3"],
						"tит3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					break;

				// Суточный архив трубопровода 17
				case 15151:

				// Десятиминутный архив трубопровода 17
				case 15154:

				// Месячный архив трубопровода 17
				case 15157:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот1"],
						"tот1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					break;

				// Суточный архив трубопровода 18
				case 15152:

				// Десятиминутный архив трубопровода 18
				case 15155:

				// Месячный архив трубопровода 18
				case 15158:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот2"],
						"tот2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					break;

				// Суточный архив трубопровода 19
				case 15153:

				// Десятиминутный архив трубопровода 19
				case 15156:

				// Месячный архив трубопровода 19
				case 15159:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот3"],
						"tот3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					break;

				// Часовой архив потребителя 1
				case 15163:

				// Суточный архив потребителя 1
				case 15164:

				// Десятиминутный архив потребителя 1
				case 15165:

				// Месячный архив потребителя 1
				case 15166:
					// The consumer archives carry the system-level totals Vп1 and Mп1 instead of
					// per-channel values.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп1"],
						"Vп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
					break;

				// Часовой архив потребителя 2
				case 15167:

				// Суточный архив потребителя 2
				case 15168:

				// Десятиминутный архив потребителя 2
				case 15169:

				// Месячный архив потребителя 2
				case 15170:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп1"],
						"Mп1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
					break;

				// Суточный архив трубопровода 1
				case 15033:

				// Десятиминутный архив трубопровода 1
				case 15034:

				// Месячный архив трубопровода 1
				case 15035:
					// These three tables carry only the system-level tпр time.
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tпр"], "tпр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
					break;
			}
		}


		/// <summary>
		/// Реализация операций с единицами измерения прибора
		/// </summary>
		/// <param name="tableField"></param>
		/// <param name="equipSettings"></param>
		/// <returns></returns>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			// Null is returned for fields without settings or without a unit group, and for any
			// group other than Pressure, Weight and Volume. An unknown or missing UnitCode1 also
			// falls through to null.
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
			{
				if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
				{
					// For pressure, the first character of the code decides the unit. "00" and
					// "01" give MegaPascal, while "10" and "11" give kilogram-force per square
					// centimeter.
					switch (equipSettings["UnitCode1"])
					{
						case "00":
						case "01":
							return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);

						case "10":
						case "11":
							return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
					}
				}
				else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
				{
					// For mass, the second character decides the unit. "00" and "10" give
					// kilogram, while "01" and "11" give ton.
					switch (equipSettings["UnitCode1"])
					{
						case "00":
						case "10":
							return new TableFieldSettings(MeasureUnitTypeEnum.KiloGram);

						case "01":
						case "11":
							return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
					}
				}
				else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
				{
					// For volume, the second character decides as well. A 0 gives plain cubic
					// meters, and a 1 keeps cubic meters but adds a Multiply conversion by
					// ZeroValue_1_000. For example, code "11" gives kgf/cm², ton, and multiplied
					// cubic meters.
					switch (equipSettings["UnitCode1"])
					{
						case "00":
						case "10":
							return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);

						case "01":
						case "11":
							return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Multiply, ZeroValue_1_000));
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Переопределяемый метод. Возвращает значения битовой группы событий прибора.
		/// </summary>
		/// <param name="equipEventGroup"></param>
		/// <param name="val"></param>
		/// <param name="isCurrentValue"></param>
		/// <param name="statusWordFormat"></param>
		/// <returns></returns>
		protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
		{
			// Only current values are decoded. Archive values, non-string values, empty strings
			// and any group other than "Сост" all return null.
			if (isCurrentValue)
			{
				string statusWord = val as string;

				if (statusWord != null && statusWord.Length > 0)
				{
					if (equipEventGroup.Name == "Сост")
					{
						// Every character must be a digit from 0 to 4. One other character, such
						// as '5' or a space, rejects the whole word and the method returns null.
						if (statusWord.All(delegate(char c) { return c == '0' || c == '1' || c == '2' || c == '3' || c == '4'; }))
						{
							BitNumberArray arr = new BitNumberArray();

							// Up to the first five characters map to bits 0 through 4, and a bit
							// is set when its character is '2' or '4'. For example, "02140" sets
							// bits 1 and 3. A shorter word such as "2" sets only bit 0, and
							// characters after the fifth are ignored.
							for (int i = 0; i < 5 && i < statusWord.Length; i++)
							{
								if (statusWord[i] == '2' || statusWord[i] == '4')
									arr[i] = true;
							}

							return new EquipEventBitNumberGroup(equipEventGroup, arr);
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// These bit numbers match the character positions decoded in OnGetEquipGroupValues. Bits 0
		/// to 2 are tied to pipeline channels 1 to 3, bit 3 to system 1, and bit 4 gets no meaning.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == "Сост")
			{
				// First throws InvalidOperationException if no channel has the requested number.
				// The constructor's loop must therefore keep defining channels numbered 1, 2 and
				// 3.
				args.DefineEquipEvent(0, "Нештатная ситуация(ии) в трубопроводе 1").DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(delegate(MeasureChannel c) { return c.Number == 1; }));
				args.DefineEquipEvent(1, "Нештатная ситуация(ии) в трубопроводе 2").DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(delegate(MeasureChannel c) { return c.Number == 2; }));
				args.DefineEquipEvent(2, "Нештатная ситуация(ии) в трубопроводе 3").DefineMeaning(CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(delegate(MeasureChannel c) { return c.Number == 3; }));
				// Unlike the channel bits, this bit is tied to the measure system numbered 1, with
				// the Failure_System event type.
				args.DefineEquipEvent(3, "Нештатная ситуация(ии) по потребителю 1").DefineMeaning(CommonEventTypeEnum.Failure_System, this.MeasureSystems.First(delegate(MeasureSystem c) { return c.Number == 1; }));
				// No DefineMeaning is attached here, so this event is not linked to any channel or
				// system.
				args.DefineEquipEvent(4, "Системные НС");
			}
		}
	}
}
