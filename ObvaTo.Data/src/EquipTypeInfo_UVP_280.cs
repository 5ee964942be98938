/*
 * Describes one device type as a model: two protocols, five device settings, fourteen metering
 * systems with nine channels each and their measure parameters, sixty-four input status words with
 * bit events, and forty-four archive tables. The constructor builds every parameter under a name
 * ending in its system number, and OnDefineTable later finds them again by rebuilding those same
 * names, so both must keep the same naming. Device settings flow one way:
 * OnProcessEquipSettingResponses writes each answer under a fixed key, and OnCheckEquipSettings
 * later looks for those same keys to decide whether anything is missing. The remaining overrides
 * supply event texts for status bits, the span of the service tables and the row time rule.
 */
namespace ObvaTo.Data {
	using System.Collections.Generic;
	using ObvaTo.Data.Transport;

	/// Информация о типе оборудования Данные ПИК-УВП
	public class EquipTypeInfo_UVP_280 : EquipTypeInfo_UVP_280_Base {
		/// <summary>
		/// Builds the model in a fixed order: protocols, settings, the device time, one channel
		/// group, fourteen systems, then status words and tables. Each step uses objects made just
		/// before it. Channels need the group and their system, parameters need their channel or
		/// system, and event groups look up their status word through MeasureParams. Moving a step
		/// ahead of what it depends on would leave it pointing at something not yet defined. The
		/// settings object is passed straight to the base constructor and not kept here.
		/// </summary>
		internal EquipTypeInfo_UVP_280(EquipTypeInfoSettings settings)
			:
			base(settings) {
			#region EquipTypeInfo_UVP_280

			// Protocol numbers 0 and 1 are the keys the connection settings refer to.
			DefineProtocol(0, "Modbus RTU");
			// Only these two numbers get an entry, so a connection that names any other protocol
			// number has nothing defined for it here.
			DefineProtocol(1, "Modbus TCP");

			// Version and byte orders are read only, since they come from the device and are never
			// written back to it.
			DefineSettings(new EquipSettingParam(201000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// SerialNumber uses the overload without a value type, and unlike the settings around
			// it it is not marked ReadOnly. Its answer is stored in TempData by
			// OnProcessEquipSettingResponses and not under this name as a setting.
			DefineSettings(new EquipSettingParam(201001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// The name "ByteOrder1" is also the key that OnProcessEquipSettingResponses writes for
			// id 201003 and that OnCheckEquipSettings tests for null. All three spellings must
			// stay identical, or the check reports NoSettings for ever.
			DefineSettings(new EquipSettingParam(201003, EquipSettingParamPurposeEnum.All, null, "ByteOrder1", "Порядок следования байтов для 32-х разрядных данных", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// Same three-way link as ByteOrder1: id 201004 in the response switch, the key
			// "ByteOrder2" here and in the check.
			DefineSettings(new EquipSettingParam(201004, EquipSettingParamPurposeEnum.All, null, "ByteOrder2", "Порядок следования байтов для 64-х разрядных данных", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// Defined after 201003 and 201004 although its id is lower. The order does not matter,
			// because responses are matched by id in a switch and not by position. The key
			// "UnitCode1" must match in the response switch and in the check.
			DefineSettings(new EquipSettingParam(201002, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Маска описанных трубопроводов", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

			// The device time has id 201177 but no channel or system, so it belongs to the device
			// as a whole. The archive tables add their own "Time" column, which is not bound to
			// this parameter.
			DefineMeasureParam(new MeasureParam("Time", 201177, new CommonParamEnum[]{CommonParamEnum.DateTime}));

			// Each array holds one device parameter id per metering system, indexed by system
			// number minus one. Ids of neighbouring systems differ by 24, for example 201183 + 24
			// = 201207, so all fourteen entries are needed for the loop below.
			int[] ParamIdPabs = new int[] { 201183, 201207, 201231, 201255, 201279, 201303, 201327, 201351, 201375, 201399, 201423, 201447, 201471, 201495 };
			// Within one system the Pi id is one below the Pabs id, for example 201182 and 201183
			// for system 1.
			int[] ParamIdPi = new int[] { 201182, 201206, 201230, 201254, 201278, 201302, 201326, 201350, 201374, 201398, 201422, 201446, 201470, 201494 };
			// The dP ids start at 201203, 21 above Pi of the same system, and still step by 24:
			// 201203 + 24 = 201227 for system 2.
			int[] ParamIddP = new int[] { 201203, 201227, 201251, 201275, 201299, 201323, 201347, 201371, 201395, 201419, 201443, 201467, 201491, 201515 };
			int[] ParamIdT = new int[] { 201184, 201208, 201232, 201256, 201280, 201304, 201328, 201352, 201376, 201400, 201424, 201448, 201472, 201496 };
			int[] ParamIdH = new int[] { 201185, 201209, 201233, 201257, 201281, 201305, 201329, 201353, 201377, 201401, 201425, 201449, 201473, 201497 };
			// Qm ids are read per system, but OnDefineTable adds no Qm column. The archive rows
			// carry a separate lastQm column instead.
			int[] ParamIdQm = new int[] { 201186, 201210, 201234, 201258, 201282, 201306, 201330, 201354, 201378, 201402, 201426, 201450, 201474, 201498 };
			int[] ParamIdS = new int[] { 201187, 201211, 201235, 201259, 201283, 201307, 201331, 201355, 201379, 201403, 201427, 201451, 201475, 201499 };
			int[] ParamIdSvWRK = new int[] { 201188, 201212, 201236, 201260, 201284, 201308, 201332, 201356, 201380, 201404, 201428, 201452, 201476, 201500 };
			int[] ParamIdSvSTD = new int[] { 201189, 201213, 201237, 201261, 201285, 201309, 201333, 201357, 201381, 201405, 201429, 201453, 201477, 201501 };
			// SrawV sits one id above SrawM in every system, for example 201198 and 201197 for
			// system 1, although it is listed first.
			int[] ParamIdSrawV = new int[] { 201198, 201222, 201246, 201270, 201294, 201318, 201342, 201366, 201390, 201414, 201438, 201462, 201486, 201510 };
			int[] ParamIdSrawM = new int[] { 201197, 201221, 201245, 201269, 201293, 201317, 201341, 201365, 201389, 201413, 201437, 201461, 201485, 201509 };
			// ST, Twrk and Tnss take consecutive ids 201191 to 201193 for system 1, and every
			// later system adds 24 to each.
			int[] ParamIdST = new int[] { 201191, 201215, 201239, 201263, 201287, 201311, 201335, 201359, 201383, 201407, 201431, 201455, 201479, 201503 };
			int[] ParamIdTwrk = new int[] { 201192, 201216, 201240, 201264, 201288, 201312, 201336, 201360, 201384, 201408, 201432, 201456, 201480, 201504 };
			int[] ParamIdTnss = new int[] { 201193, 201217, 201241, 201265, 201289, 201313, 201337, 201361, 201385, 201409, 201433, 201457, 201481, 201505 };
			int[] ParamIdRoSTD = new int[] { 201201, 201225, 201249, 201273, 201297, 201321, 201345, 201369, 201393, 201417, 201441, 201465, 201489, 201513 };
			// For system 1 the sixteen arrays use ids from 201182 (Pi) up to 201203 (dP). That
			// window is 22 ids wide, so it fits inside the step of 24, and no two systems ever
			// share an id. A new array must keep to the same step and the same window.
			int[] ParamIdRoWRK = new int[] { 201202, 201226, 201250, 201274, 201298, 201322, 201346, 201370, 201394, 201418, 201442, 201466, 201490, 201514 };

			// One group holds all channels, and AllowDifferentChannels lets channels of different
			// kinds sit in it together.
			var sysgrp = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);

			// Every channel of every system goes into this single group. Channel numbers 1 to 9
			// repeat in every pass of the loop, and only the system passed with each channel tells
			// them apart.
			DefineMeasureChannelGroup(sysgrp);

			// Systems are numbered 1 to 14. The loop index becomes the suffix of every parameter
			// name, and OnDefineTable rebuilds the same names from its table number, so both
			// places must use the same naming.
			for (int i = 1; i <= 14; ++i) {
				// The system id equals the loop index, and the name template takes i as its single
				// argument. System 3 therefore gets id 3 and its name from the template with 3.
				var sys = new MeasureSystem(i, "ИС{0}".Format2(i));

				// The system is defined before its channels and parameters, because each of them
				// is constructed with sys.
				DefineMeasureSystem(sys);

				// Подающий труб-д
				var g1p1 = new MeasureChannel(sysgrp, 1, "Подающий трубопровод", sys, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in });

				// Channel 1 accepts SO_in and GVS_in. Tforw_, mwTforw_ and Sforw_ are attached to
				// it.
				DefineMeasureChannel(g1p1);

				// Обратный труб-д
				var g1p2 = new MeasureChannel(sysgrp, 2, "Обратный трубопровод", sys, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_out });

				// Channel 2 accepts SO_out and GVS_out. Tback_, mwTback_ and Sback_ are attached
				// to it.
				DefineMeasureChannel(g1p2);

				// Подпиточный труб-д 1
				var g1p3 = new MeasureChannel(sysgrp, 3, "Подпиточный трубопровод 1", sys, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.Refill });

				// Channel 3 takes only Refill. Tadd_, mwTadd_ and Sadd_ are attached to it.
				DefineMeasureChannel(g1p3);

				// Подпиточный труб-д 2
				var g1p4 = new MeasureChannel(sysgrp, 4, "Подпиточный трубопровод 2", sys, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.Refill });

				// Channel 4 is also Refill only, but it carries just Sadd2_.
				DefineMeasureChannel(g1p4);

				// Линия 1
				var g1l1 = new MeasureChannel(sysgrp, 5, "Линия 1", sys);

				DefineMeasureChannel(g1l1);

				// Линия 2
				var g1l2 = new MeasureChannel(sysgrp, 6, "Линия 2", sys);

				DefineMeasureChannel(g1l2);

				// Линия 3
				var g1l3 = new MeasureChannel(sysgrp, 7, "Линия 3", sys);

				DefineMeasureChannel(g1l3);

				// Линия 4
				var g1l4 = new MeasureChannel(sysgrp, 8, "Линия 4", sys);

				DefineMeasureChannel(g1l4);

				// Channel 9 accepts every scheme type, so most per-system measurements are
				// attached to it rather than to the supply or return pipelines.
				var g1tr1 = new MeasureChannel(sysgrp, 9, "Трубопровод", sys, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.Temperature });

				// Channel 9 is defined last but carries most of the parameters. Anything attached
				// to g1tr1 below sits on channel 9 of the current system.
				DefineMeasureChannel(g1tr1);

				// Parameters defined without a device id have no read address of their own. They
				// get values only through the archive fields that name them.
				DefineMeasureParam(new MeasureParam(g1tr1, "Q1_sens_" + i, new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }));
				// The three flow sensors share the ExpenseVolume type, so the common type alone
				// does not pick out one of them.
				DefineMeasureParam(new MeasureParam(g1tr1, "Q2_sens_" + i, new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }));
				DefineMeasureParam(new MeasureParam(g1tr1, "Q3_sens_" + i, new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }));
				DefineMeasureParam(new MeasureParam(g1tr1, "Lvl_sens_" + i, new CommonParamEnum[] { CommonParamEnum.Level }));
				DefineMeasureParam(new MeasureParam(g1tr1, "dP1_sens_" + i, new CommonParamEnum[] { CommonParamEnum.DifferenceOfPressure }));
				DefineMeasureParam(new MeasureParam(g1tr1, "dP2_sens_" + i, new CommonParamEnum[] { CommonParamEnum.DifferenceOfPressure }));
				DefineMeasureParam(new MeasureParam(g1tr1, "dP3_sens_" + i, new CommonParamEnum[] { CommonParamEnum.DifferenceOfPressure }));
				// CdP_sens_ shares DifferenceOfPressure with the three dP sensors and with dP_ on
				// the system.
				DefineMeasureParam(new MeasureParam(g1tr1, "CdP_sens_" + i, new CommonParamEnum[] { CommonParamEnum.DifferenceOfPressure }));

				// The id comes from index i − 1, because arrays start at 0 and systems at 1. For i
				// = 14 this gives index 13, which is 201495.
				DefineMeasureParam(new MeasureParam(g1tr1, "Pabs_" + i, ParamIdPabs[i - 1], new CommonParamEnum[] { CommonParamEnum.Pressure }));
				// Pabs_ and Pi_ both carry Pressure on the same channel and differ only in their
				// ids.
				DefineMeasureParam(new MeasureParam(g1tr1, "Pi_" + i, ParamIdPi[i - 1], new CommonParamEnum[] { CommonParamEnum.Pressure }));
				// Pbar_ is attached to the system and not to a channel. It has no device id.
				DefineMeasureParam(new MeasureParam(sys, "Pbar_" + i, new CommonParamEnum[] { CommonParamEnum.PressureBarometric }));
				// dP_ is also attached to the system, but unlike Pbar_ it has a device id from
				// ParamIddP.
				DefineMeasureParam(new MeasureParam(sys, "dP_" + i, ParamIddP[i - 1], new CommonParamEnum[] { CommonParamEnum.DifferenceOfPressure }));
				// Qm_ is the only ExpenseWeight parameter of the system.
				DefineMeasureParam(new MeasureParam(g1tr1, "Qm_" + i, ParamIdQm[i - 1], new CommonParamEnum[] { CommonParamEnum.ExpenseWeight }));
				// RoSTD_ and RoWRK_ use the overload with name and id but no common type array.
				DefineMeasureParam(new MeasureParam(g1tr1, "RoSTD_" + i, ParamIdRoSTD[i - 1]));
				DefineMeasureParam(new MeasureParam(g1tr1, "RoWRK_" + i, ParamIdRoWRK[i - 1]));
				// T_ has a device id and sits on channel 9. Tforw_, Tback_ and Tadd_ below have no
				// id and sit on channels 1 to 3.
				DefineMeasureParam(new MeasureParam(g1tr1, "T_" + i, ParamIdT[i - 1], new CommonParamEnum[] { CommonParamEnum.Temperature }));
				DefineMeasureParam(new MeasureParam(g1p1, "Tforw_" + i, new CommonParamEnum[] { CommonParamEnum.Temperature }));

				DefineMeasureParam(new MeasureParam(g1p2, "Tback_" + i, new CommonParamEnum[] { CommonParamEnum.Temperature }));

				// Tcold_ carries two common types, cold water temperature and plain Temperature,
				// and is attached to the system.
				DefineMeasureParam(new MeasureParam(sys, "Tcold_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature }));

				DefineMeasureParam(new MeasureParam(g1p3, "Tadd_" + i, new CommonParamEnum[] { CommonParamEnum.Temperature }));

				// dT_ sits on the system with no id. Its table column uses Celsius, the same unit
				// as the temperatures.
				DefineMeasureParam(new MeasureParam(sys, "dT_" + i, new CommonParamEnum[] { CommonParamEnum.DifferenceOfTemperatures }));

				// mwdT_ has neither an id nor a common type, so the only thing binding it to
				// values is its table column name.
				DefineMeasureParam(new MeasureParam(sys, "mwdT_" + i));

				// H_ has a device id but no common type. The table unit for it is joules per
				// kilogram.
				DefineMeasureParam(new MeasureParam(g1tr1, "H_" + i, ParamIdH[i - 1]));
				DefineMeasureParam(new MeasureParam(g1tr1, "mwH_" + i));
				// The average temperatures mwT_ and mwTforw_ to mwTadd_ follow the same split as
				// the plain ones: channel 9 for mwT_, channels 1 to 3 for the rest.
				DefineMeasureParam(new MeasureParam(g1tr1, "mwT_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				DefineMeasureParam(new MeasureParam(g1p1, "mwTforw_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				DefineMeasureParam(new MeasureParam(g1p2, "mwTback_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				DefineMeasureParam(new MeasureParam(g1p3, "mwTadd_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				// mwPineft_ and mwTneft_ carry no common type. In the tables they use Pascal and
				// Celsius.
				DefineMeasureParam(new MeasureParam(g1tr1, "mwPineft_" + i));
				DefineMeasureParam(new MeasureParam(g1tr1, "mwTneft_" + i));

				DefineMeasureParam(new MeasureParam(g1tr1, "mwRoSTD_" + i));
				// mwWet_ is stored in percent in the tables.
				DefineMeasureParam(new MeasureParam(g1tr1, "mwWet_" + i));

				// One average temperature and one average pressure per line. The digit in the name
				// picks the channel g1l1 to g1l4.
				DefineMeasureParam(new MeasureParam(g1l1, "mwT1_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				DefineMeasureParam(new MeasureParam(g1l2, "mwT2_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				DefineMeasureParam(new MeasureParam(g1l3, "mwT3_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				DefineMeasureParam(new MeasureParam(g1l4, "mwT4_" + i, new CommonParamEnum[] { CommonParamEnum.TemperatureAverage }));
				DefineMeasureParam(new MeasureParam(g1l1, "mwP1_" + i, new CommonParamEnum[] { CommonParamEnum.PressureAverage }));
				DefineMeasureParam(new MeasureParam(g1l2, "mwP2_" + i, new CommonParamEnum[] { CommonParamEnum.PressureAverage }));
				DefineMeasureParam(new MeasureParam(g1l3, "mwP3_" + i, new CommonParamEnum[] { CommonParamEnum.PressureAverage }));
				DefineMeasureParam(new MeasureParam(g1l4, "mwP4_" + i, new CommonParamEnum[] { CommonParamEnum.PressureAverage }));
				// Many parameters of one system share the Weight type: S_, Sforw_, Sback_, Sadd_,
				// Sadd2_, Snetto_, SrawM_ and the line totals. Code that looks up by common type
				// gets several matches.
				DefineMeasureParam(new MeasureParam(g1tr1, "S_" + i, ParamIdS[i - 1], new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1p1, "Sforw_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1p2, "Sback_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1p3, "Sadd_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1p4, "Sadd2_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				// Snetto_ has no device id and sits on channel 9 next to S_.
				DefineMeasureParam(new MeasureParam(g1tr1, "Snetto_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));

				// SrawV_ is the only parameter here with both Volume and VolumeWork.
				DefineMeasureParam(new MeasureParam(g1tr1, "SrawV_" + i, ParamIdSrawV[i - 1], new CommonParamEnum[] { CommonParamEnum.Volume, CommonParamEnum.VolumeWork }));
				DefineMeasureParam(new MeasureParam(g1tr1, "SrawM_" + i, ParamIdSrawM[i - 1], new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1tr1, "SvWRK_" + i, ParamIdSvWRK[i - 1], new CommonParamEnum[] { CommonParamEnum.VolumeWork }));
				// SvWRK_ and SvSTD_ take working and standard volume from their own id arrays.
				DefineMeasureParam(new MeasureParam(g1tr1, "SvSTD_" + i, ParamIdSvSTD[i - 1], new CommonParamEnum[] { CommonParamEnum.VolumeStandart }));

				// ST_ passes a CommonParamGroupEnum array and not a CommonParamEnum one, so a
				// different MeasureParam overload is used than for STb_ on the next line.
				DefineMeasureParam(new MeasureParam(sys, "ST_" + i, ParamIdST[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
				// STb_ has no device id. It carries the refill variant of consumed thermal energy
				// as a plain common type.
				DefineMeasureParam(new MeasureParam(sys, "STb_" + i, new[] { CommonParamEnum.ThermalEnergyConsumedRefill }));

				// Su_ carries WeightAtLeak. SuNEG_ next to it carries no common type.
				DefineMeasureParam(new MeasureParam(sys, "Su_" + i, new CommonParamEnum[] { CommonParamEnum.WeightAtLeak }));
				DefineMeasureParam(new MeasureParam(sys, "SuNEG_" + i));

				// The four _ns parameters sit on the system with no device id. Only ST_ns_ carries
				// a group type.
				DefineMeasureParam(new MeasureParam(sys, "S_ns_" + i));
				DefineMeasureParam(new MeasureParam(sys, "SvWRK_ns_" + i));
				DefineMeasureParam(new MeasureParam(sys, "SvSTD_ns_" + i));
				DefineMeasureParam(new MeasureParam(sys, "ST_ns_" + i, new[] { CommonParamGroupEnum.ThermalEnergyAtStatusWord }));

				// Twrk_ and Tnss_ pass a group array first and then a parameter array, with a
				// device id. Both become totals and deltas in seconds.
				DefineMeasureParam(new MeasureParam(sys, "Twrk_" + i, ParamIdTwrk[i - 1], new[] { CommonParamGroupEnum.TimeWork }, new[] { CommonParamEnum.TimeWorkChannel }));
				DefineMeasureParam(new MeasureParam(sys, "Tnss_" + i, ParamIdTnss[i - 1], new[] { CommonParamGroupEnum.TimeIdle }, new[] { CommonParamEnum.TimeIdleChannel }));

				// The brutto, netto and raw volume totals per line all receive a total and a
				// "_итог" delta in the per-system tables, but only deltas in the common ones.
				DefineMeasureParam(new MeasureParam(g1l1, "SmBrutto1_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l2, "SmBrutto2_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l3, "SmBrutto3_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l4, "SmBrutto4_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l1, "SmNetto1_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l2, "SmNetto2_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l3, "SmNetto3_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l4, "SmNetto4_" + i, new CommonParamEnum[] { CommonParamEnum.Weight }));
				DefineMeasureParam(new MeasureParam(g1l1, "SvRaw1_" + i, new CommonParamEnum[] { CommonParamEnum.VolumeWork }));
				DefineMeasureParam(new MeasureParam(g1l2, "SvRaw2_" + i, new CommonParamEnum[] { CommonParamEnum.VolumeWork }));
				DefineMeasureParam(new MeasureParam(g1l3, "SvRaw3_" + i, new CommonParamEnum[] { CommonParamEnum.VolumeWork }));
				// The last parameter of the system. OnDefineTable expects every name from Q1_sens_
				// down to SvRaw4_ to exist for the system it builds.
				DefineMeasureParam(new MeasureParam(g1l4, "SvRaw4_" + i, new CommonParamEnum[] { CommonParamEnum.VolumeWork }));
			}

			#region Настройки входных

			// Entry k holds 201519 + 2 × (k − 1). Input 1 gives 201519 and input 64 gives 201519 +
			// 126 = 201645. The even ids in between belong to no entry.
			int[] ParamIdInChannel = new int[] {201519, 201521, 201523, 201525, 201527, 201529, 201531, 201533, 201535, 201537, 201539, 201541, 201543,
					201545, 201547, 201549, 201551, 201553, 201555, 201557, 201559, 201561, 201563, 201565, 201567, 201569, 201571, 201573, 201575,
					201577, 201579, 201581, 201583, 201585, 201587, 201589, 201591, 201593, 201595, 201597, 201599, 201601, 201603, 201605, 201607,
					201609, 201611, 201613, 201615, 201617, 201619, 201621, 201623, 201625, 201627, 201629, 201631, 201633, 201635, 201637, 201639,
					201641, 201643, 201645
			};

			// There are 64 input status words. Their parameter ids go up in steps of two, from
			// 201519 to 201645, so the array must hold exactly 64 entries or the indexing here
			// fails.
			for (int i = 1; i <= 64; ++i) {
				// The status word is decoded bit by bit in binary format. The bit numbers are the
				// ones given to DefineEquipEvent below.
				DefineMeasureParam(new MeasureParam("СтатусЛогВх" + i, ParamIdInChannel[i - 1], true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));

				// The event group takes its name from the status word, and OnGetEquipEvents
				// recognises it by the "СтатусЛогВх" prefix. Renaming either side breaks the link
				// between bits and event texts.
				this.DefineEquipEventGroup(this.MeasureParams["СтатусЛогВх" + i], new EquipEventGroup("СтатусЛогВх" + i, BitNumberStyleEnum.BitNumber));
			}

			#endregion Настройки входных

			#region таблицы

			// Each system has its own hourly table 201646–201659, and 201688 is the shared one;
			// the same holds for the daily tables 201660–201673 and 201689. Depth is 17520 hourly
			// rows (two years of 8760) and 730 daily rows (two years of 365).
			DefineTable(new TableInfo(201688, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 17520));
			// The per-system hourly tables pass false where the shared table 201688 passes true.
			// In OnDefineTable, 201646 is index 0 and therefore system 1.
			DefineTable(new TableInfo(201646, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201647, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201648, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201649, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201650, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201651, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201652, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201653, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201654, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201655, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201656, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201657, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			DefineTable(new TableInfo(201658, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));
			// 201659 is index 13 in OnDefineTable's array, so it gets the fields of system 14.
			DefineTable(new TableInfo(201659, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 17520));

			// 201689 is index 43 in OnDefineTable's array and falls into the common branch,
			// together with 201688 at index 42.
			DefineTable(new TableInfo(201689, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 1
			DefineTable(new TableInfo(201660, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 2
			DefineTable(new TableInfo(201661, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 3
			DefineTable(new TableInfo(201662, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 4
			DefineTable(new TableInfo(201663, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 5
			DefineTable(new TableInfo(201664, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 6
			DefineTable(new TableInfo(201665, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 7
			DefineTable(new TableInfo(201666, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 8
			DefineTable(new TableInfo(201667, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 9
			DefineTable(new TableInfo(201668, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 10
			DefineTable(new TableInfo(201669, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 11
			DefineTable(new TableInfo(201670, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 12
			DefineTable(new TableInfo(201671, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 13
			DefineTable(new TableInfo(201672, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
			// Объём по тепловычислителю 14
			DefineTable(new TableInfo(201673, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));

			// Сервисный
			DefineTable(new TableInfo(201674, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			// Service tables take no fixed span here. OnGetTableSpan gives them their interval at
			// run time instead.
			DefineTable(new TableInfo(201675, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			// The service tables are indexes 28 to 41 in OnDefineTable. 201674 maps to system 1,
			// and 201676 to system 3.
			DefineTable(new TableInfo(201676, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201677, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201678, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201679, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201680, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201681, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201682, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201683, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201684, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201685, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			DefineTable(new TableInfo(201686, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));
			// 201687 is index 41, the last one that maps to a system, here system 14.
			DefineTable(new TableInfo(201687, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty));

			#endregion

			#endregion

		}
		
		#region Настройки прибора

		/// <summary>
		/// Any non-blank version falls into group 0, so the device version is only checked for
		/// being present. Blank or null gives -1, which OnCheckEquipSettings reports as NoVersion.
		/// </summary>
		protected override int OnGetVersionGroup(string version) {
			if (version.IsNullOrWhiteSpace())
				return -1;

			return 0;
		}

		/// <summary>
		/// Checks combine as flags, so a device with no version and no byte orders reports
		/// NoVersion and NoSettings together. The serial number is not checked.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			// The result starts at Ok and only gains flags, so a device with version and all three
			// settings returns plain Ok.
			var result = EquipSettingsCheckResultEnum.Ok;
			// The check goes through OnGetVersionGroup, so changing that method's grouping also
			// changes what counts as a missing version here.
			if (this.OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
			// Byte order and the pipeline mask have to be read from the device before any data is
			// read, because without them 32- and 64-bit values cannot be put together.
			if (equipSettings["ByteOrder1"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
			// OR-ing the same NoSettings flag again leaves it unchanged. One missing key and three
			// missing keys give the same result, so the result does not say which key is absent.
			if (equipSettings["ByteOrder2"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings["UnitCode1"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		/// <summary>
		/// Takes the answers to the settings requests and stores each one under its key in the
		/// settings being processed, or in TempData for the serial number. OnCheckEquipSettings
		/// later looks for the ByteOrder1, ByteOrder2 and UnitCode1 keys that this method writes.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
			// Responses are handled in list order. If the same id appears twice, the later value
			// overwrites the earlier one under the same key.
			foreach (var response in responses) {
				// Every response has at least one value read at index 0, so an empty answer would
				// fail here.
				var rd = ResponseData.Parse(response);

				// Responses carrying ids not listed here are parsed and then ignored.
				switch (response.ParamId) {
					case 201000:
						// Only the first parsed value is kept. Any further values in the response
						// are dropped.
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];

						break;

					case 201001: // Серийный номер прибора
						// The serial number is kept in TempData and not among the stored settings,
						// so it is missing from the checks and from the saved settings.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;

					case 201003: // Порядок следования байт
						// This key is the same one that OnCheckEquipSettings tests for null. Until
						// this case has stored a value, the check keeps reporting NoSettings.
						esProcessInfo.EquipSettingsInfo["ByteOrder1"] = rd.Values[0];

						break;

					case 201004: // Порядок следования байт
						esProcessInfo.EquipSettingsInfo["ByteOrder2"] = rd.Values[0];

						break;

					case 201002: // Маска описанных трубопроводов
						// The pipeline mask uses the key "UnitCode1", the same name given to
						// setting 201002 in the constructor.
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];

						break;
				}
			}
		}

		/// <summary>
		/// The software version is the device version string exactly as read, with nothing added.
		/// </summary>
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) {
			// No grouping or formatting is applied. OnGetVersionGroup only classifies the string,
			// and this method returns it unchanged.
			return equipSettingsInfo.Version;
		}

		#endregion

		#region Таблицы

		/// <summary>
		/// Fills the field list for one table, chosen by its id. The per-system and service tables
		/// get plain fields, totals and deltas for one system. The two common tables get plain
		/// fields and deltas for systems 1 to 9. Any other id adds nothing.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			// 44 ids: fourteen hourly, fourteen daily and fourteen service tables, then 201688 and
			// 201689. Each group lists systems 1 to 14 in order, and the modulo rule below relies
			// on that.
			int[] tables = new[] { 201646, 201647, 201648, 201649, 201650, 201651, 201652, 201653,
				201654, 201655, 201656, 201657, 201658, 201659,
				201660, 201661, 201662, 201663, 201664, 201665, 201666, 201667, 201668, 201669, 201670, 201671, 201672, 201673,
				201674, 201675, 201676, 201677, 201678, 201679, 201680, 201681, 201682, 201683, 201684, 201685, 201686, 201687,
				201688, 201689
			};

			// The array order sets the meaning of each index: 0–13 are the fourteen hourly system
			// archives, 14–27 the daily ones, 28–41 the service ones, 42–43 the two common hourly
			// and daily tables. Reordering or inserting an id here shifts every index and silently
			// attaches fields of the wrong metering system.
			var index = Array.FindIndex(tables, x => x == args.Table.ParamId);

			// Indexes 0–41 each describe one metering system, so the system number is the index
			// modulo 14 plus one. For example, index 30 (table 201676, service) gives 30 mod 14 =
			// 2, so tnum = 3. An id not in the array gives -1 and the table gets no fields.
			if (index >= 0 && index < 42) {
				// If no case matches, tnum stays 0. For index 0 to 41 every case is listed, so 0
				// cannot reach the lookups below.
				var tnum = 0;

				// The switch spells out index mod 14 + 1. If the array grows, every case here must
				// be kept in step, or tnum stays 0 and the lookups of names ending in "_0" find no
				// measure parameter.
				switch (index) {
					// Tables 201646, 201660 and 201674 all map to system 1.
					case 0:
					case 14:
					case 28:
						tnum = 1;
						break;

					// Index 15 is daily table 201661, which maps to system 2, as do 201647 and
					// 201675.
					case 1:
					case 15:
					case 29:
						tnum = 2;
						break;

					case 2:
					case 16:
					case 30:
						tnum = 3;
						break;

					case 3:
					case 17:
					case 31:
						tnum = 4;
						break;

					case 4:
					case 18:
					case 32:
						tnum = 5;
						break;

					case 5:
					case 19:
					case 33:
						tnum = 6;
						break;

					case 6:
					case 20:
					case 34:
						tnum = 7;
						break;

					case 7:
					case 21:
					case 35:
						tnum = 8;
						break;

					case 8:
					case 22:
					case 36:
						tnum = 9;
						break;

					case 9:
					case 23:
					case 37:
						tnum = 10;
						break;

					case 10:
					case 24:
					case 38:
						tnum = 11;
						break;

					case 11:
					case 25:
					case 39:
						tnum = 12;
						break;

					case 12:
					case 26:
					case 40:
						tnum = 13;
						break;

					// 201659, 201673 and 201687 map to system 14, the last system the constructor
					// defines.
					case 13:
					case 27:
					case 41:
						tnum = 14;
						break;
				}

				// The field order is the column order of the archive row, so Time must stay first
				// and the per-system fields must keep this order.
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));

				// The field reuses the parameter's name as its column name, so table 201648 (index
				// 2, tnum 3) gets a column "Q1_sens_3" bound to MeasureParams["Q1_sens_3"].
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Q1_sens_" + tnum], "Q1_sens_" + tnum, MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Q2_sens_" + tnum], "Q2_sens_" + tnum, MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Q3_sens_" + tnum], "Q3_sens_" + tnum, MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
				// Level is stored in metres. The three flow columns above use cubic metres per
				// second.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Lvl_sens_" + tnum], "Lvl_sens_" + tnum, MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));

				// All four differential pressure sensors and every pressure below are stored in
				// Pascal.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP1_sens_" + tnum], "dP1_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP2_sens_" + tnum], "dP2_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP3_sens_" + tnum], "dP3_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["CdP_sens_" + tnum], "CdP_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pabs_" + tnum], "Pabs_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pi_" + tnum], "Pi_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pbar_" + tnum], "Pbar_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));

				// dP_ is the only pressure column backed by a device id among those that sit on
				// the system.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP_" + tnum], "dP_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				// lastQm has no measure parameter behind it, unlike Qm, so it is bound to no live
				// value and only exists as an archive column.
				args.Fields.Add(new TableFieldInfo("lastQm_" + tnum, MeasureUnitTypeEnum.KilogrammPerSecond, TableFieldDataType.Double));
				// Both densities are stored in kilograms per cubic metre.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["RoSTD_" + tnum], "RoSTD_" + tnum, MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["RoWRK_" + tnum], "RoWRK_" + tnum, MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
				// T_ and the supply, return, cold and refill temperatures are all stored in
				// Celsius.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["T_" + tnum], "T_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tforw_" + tnum], "Tforw_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tback_" + tnum], "Tback_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tcold_" + tnum], "Tcold_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tadd_" + tnum], "Tadd_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				// dT_ and mwdT_ use Celsius too, the same unit as the temperatures they are
				// derived from.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["dT_" + tnum], "dT_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwdT_" + tnum], "mwdT_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

				// H_ and mwH_ are stored in joules per kilogram.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["H_" + tnum], "H_" + tnum, MeasureUnitTypeEnum.JoulePerKilogram, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwH_" + tnum], "mwH_" + tnum, MeasureUnitTypeEnum.JoulePerKilogram, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT_" + tnum], "mwT_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTforw_" + tnum], "mwTforw_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTback_" + tnum], "mwTback_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTadd_" + tnum], "mwTadd_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwPineft_" + tnum], "mwPineft_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTneft_" + tnum], "mwTneft_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwRoSTD_" + tnum], "mwRoSTD_" + tnum, MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
				// mwWet_ is the only column stored in Percent.
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwWet_" + tnum], "mwWet_" + tnum, MeasureUnitTypeEnum.Percent, TableFieldDataType.Double));

				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT1_" + tnum], "mwT1_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT2_" + tnum], "mwT2_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT3_" + tnum], "mwT3_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT4_" + tnum], "mwT4_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP1_" + tnum], "mwP1_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP2_" + tnum], "mwP2_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP3_" + tnum], "mwP3_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
				args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP4_" + tnum], "mwP4_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));

				// Accumulated quantities are registered twice: here as a total kept as read, and
				// below as a delta under the same name plus "_итог". Both lists must hold the same
				// parameters.
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["S_" + tnum], "S_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				// Each total keeps the unit of the delta defined for the same parameter further
				// down, for example KiloGram for Sforw_ in both places.
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Sforw_" + tnum], "Sforw_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Sback_" + tnum], "Sback_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Sadd_" + tnum], "Sadd_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Sadd2_" + tnum], "Sadd2_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Snetto_" + tnum], "Snetto_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				// SrawV_ is stored in cubic metres and SrawM_ in kilograms, although both are raw
				// totals of the same channel.
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SrawV_" + tnum], "SrawV_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SrawM_" + tnum], "SrawM_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvWRK_" + tnum], "SvWRK_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvSTD_" + tnum], "SvSTD_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				// ST_ and STb_ and, further on, ST_ns_ are stored in joules.
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["ST_" + tnum], "ST_" + tnum, MeasureUnitTypeEnum.Joule, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["STb_" + tnum], "STb_" + tnum, MeasureUnitTypeEnum.Joule, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Su_" + tnum], "Su_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SuNEG_" + tnum], "SuNEG_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["S_ns_" + tnum], "S_ns_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvWRK_ns_" + tnum], "SvWRK_ns_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvSTD_ns_" + tnum], "SvSTD_ns_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["ST_ns_" + tnum], "ST_ns_" + tnum, MeasureUnitTypeEnum.Joule, TableFieldDataType.Double));

				// Working and idle time totals are stored in seconds.
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Twrk_" + tnum], "Twrk_" + tnum, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tnss_" + tnum], "Tnss_" + tnum, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));

				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmBrutto1_" + tnum], "SmBrutto1_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmBrutto2_" + tnum], "SmBrutto2_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmBrutto3_" + tnum], "SmBrutto3_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmBrutto4_" + tnum], "SmBrutto4_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmNetto1_" + tnum], "SmNetto1_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmNetto2_" + tnum], "SmNetto2_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmNetto3_" + tnum], "SmNetto3_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SmNetto4_" + tnum], "SmNetto4_" + tnum, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvRaw1_" + tnum], "SvRaw1_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvRaw2_" + tnum], "SvRaw2_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvRaw3_" + tnum], "SvRaw3_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
				args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["SvRaw4_" + tnum], "SvRaw4_" + tnum, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));

				// The delta is taken between successive rows. double.MaxValue as the integrator
				// ceiling means no rollover point, so a falling counter is not treated as a wrap.
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["S_" + tnum], "S_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				// The delta column gets the name plus "_итог". For system 3 this is
				// "Sforw_3_итог", next to the total column "Sforw_3".
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sforw_" + tnum], "Sforw_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sback_" + tnum], "Sback_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sadd_" + tnum], "Sadd_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sadd2_" + tnum], "Sadd2_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Snetto_" + tnum], "Snetto_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SrawV_" + tnum], "SrawV_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SrawM_" + tnum], "SrawM_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvWRK_" + tnum], "SvWRK_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvSTD_" + tnum], "SvSTD_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				// ST_ gets its delta in joules under "ST_n_итог", the same as STb_ on the next
				// line.
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["ST_" + tnum], "ST_" + tnum + "_итог", MeasureUnitTypeEnum.Joule, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["STb_" + tnum], "STb_" + tnum + "_итог", MeasureUnitTypeEnum.Joule, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Su_" + tnum], "Su_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SuNEG_" + tnum], "SuNEG_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["S_ns_" + tnum], "S_ns_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvWRK_ns_" + tnum], "SvWRK_ns_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvSTD_ns_" + tnum], "SvSTD_ns_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["ST_ns_" + tnum], "ST_ns_" + tnum + "_итог", MeasureUnitTypeEnum.Joule, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);

				// The time deltas use the same double.MaxValue ceiling as the masses and volumes.
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Twrk_" + tnum], "Twrk_" + tnum + "_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tnss_" + tnum], "Tnss_" + tnum + "_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);

				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto1_" + tnum], "SmBrutto1_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto2_" + tnum], "SmBrutto2_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto3_" + tnum], "SmBrutto3_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto4_" + tnum], "SmBrutto4_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto1_" + tnum], "SmNetto1_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto2_" + tnum], "SmNetto2_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto3_" + tnum], "SmNetto3_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto4_" + tnum], "SmNetto4_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw1_" + tnum], "SvRaw1_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw2_" + tnum], "SvRaw2_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw3_" + tnum], "SvRaw3_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				// The last delta of the per-system branch, and it mirrors the last total above.
				// Adding a parameter to one list without the other would leave it with a total but
				// no delta, or the reverse.
				args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw4_" + tnum], "SvRaw4_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
			}
			else if (index >= 42 && index <= 43) {
				// Time is added once, before the loop, so all nine systems share the first column
				// of the common row.
				args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));

				// Only systems 1 to 9 go into the common tables, not all fourteen, and they get
				// deltas but no separate totals. Each pass adds the same field set with a
				// different suffix, so the column names stay unique per system.
				for (int tnum = 1; tnum <= 9; ++tnum) {
					// This loop runs only for systems 1 to 9. Systems 10 to 14 appear only in
					// their own hourly, daily and service tables.
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Q1_sens_" + tnum], "Q1_sens_" + tnum, MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Q2_sens_" + tnum], "Q2_sens_" + tnum, MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Q3_sens_" + tnum], "Q3_sens_" + tnum, MeasureUnitTypeEnum.MeterCubicSecond, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Lvl_sens_" + tnum], "Lvl_sens_" + tnum, MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP1_sens_" + tnum], "dP1_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP2_sens_" + tnum], "dP2_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP3_sens_" + tnum], "dP3_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["CdP_sens_" + tnum], "CdP_sens_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pabs_" + tnum], "Pabs_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pi_" + tnum], "Pi_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pbar_" + tnum], "Pbar_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["dP_" + tnum], "dP_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					// lastQm gets one plain column per system here as well, named "lastQm_1" to
					// "lastQm_9".
					args.Fields.Add(new TableFieldInfo("lastQm_" + tnum, MeasureUnitTypeEnum.KilogrammPerSecond, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["RoSTD_" + tnum], "RoSTD_" + tnum, MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["RoWRK_" + tnum], "RoWRK_" + tnum, MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["T_" + tnum], "T_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tforw_" + tnum], "Tforw_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tback_" + tnum], "Tback_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tcold_" + tnum], "Tcold_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tadd_" + tnum], "Tadd_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["dT_" + tnum], "dT_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwdT_" + tnum], "mwdT_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["H_" + tnum], "H_" + tnum, MeasureUnitTypeEnum.JoulePerKilogram, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwH_" + tnum], "mwH_" + tnum, MeasureUnitTypeEnum.JoulePerKilogram, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT_" + tnum], "mwT_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTforw_" + tnum], "mwTforw_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTback_" + tnum], "mwTback_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTadd_" + tnum], "mwTadd_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwPineft_" + tnum], "mwPineft_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwTneft_" + tnum], "mwTneft_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwRoSTD_" + tnum], "mwRoSTD_" + tnum, MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwWet_" + tnum], "mwWet_" + tnum, MeasureUnitTypeEnum.Percent, TableFieldDataType.Double));

					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT1_" + tnum], "mwT1_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT2_" + tnum], "mwT2_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT3_" + tnum], "mwT3_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwT4_" + tnum], "mwT4_" + tnum, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP1_" + tnum], "mwP1_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP2_" + tnum], "mwP2_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP3_" + tnum], "mwP3_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(this.MeasureParams["mwP4_" + tnum], "mwP4_" + tnum, MeasureUnitTypeEnum.Pascal, TableFieldDataType.Double));

					// This branch has no DefineMakeTotal, so common tables carry "S_1_итог" but no
					// plain "S_1" column.
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["S_" + tnum], "S_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sforw_" + tnum], "Sforw_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sback_" + tnum], "Sback_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sadd_" + tnum], "Sadd_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Sadd2_" + tnum], "Sadd2_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Snetto_" + tnum], "Snetto_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SrawV_" + tnum], "SrawV_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SrawM_" + tnum], "SrawM_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvWRK_" + tnum], "SvWRK_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvSTD_" + tnum], "SvSTD_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["ST_" + tnum], "ST_" + tnum + "_итог", MeasureUnitTypeEnum.Joule, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["STb_" + tnum], "STb_" + tnum + "_итог", MeasureUnitTypeEnum.Joule, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Su_" + tnum], "Su_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SuNEG_" + tnum], "SuNEG_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["S_ns_" + tnum], "S_ns_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvWRK_ns_" + tnum], "SvWRK_ns_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvSTD_ns_" + tnum], "SvSTD_ns_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["ST_ns_" + tnum], "ST_ns_" + tnum + "_итог", MeasureUnitTypeEnum.Joule, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);

					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Twrk_" + tnum], "Twrk_" + tnum + "_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tnss_" + tnum], "Tnss_" + tnum + "_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);

					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto1_" + tnum], "SmBrutto1_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto2_" + tnum], "SmBrutto2_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto3_" + tnum], "SmBrutto3_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmBrutto4_" + tnum], "SmBrutto4_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto1_" + tnum], "SmNetto1_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto2_" + tnum], "SmNetto2_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto3_" + tnum], "SmNetto3_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SmNetto4_" + tnum], "SmNetto4_" + tnum + "_итог", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw1_" + tnum], "SvRaw1_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw2_" + tnum], "SvRaw2_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw3_" + tnum], "SvRaw3_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
					// With nine passes, each column name appears once per system suffix. Widening
					// the loop beyond 14 would look up names that the constructor never defined.
					args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["SvRaw4_" + tnum], "SvRaw4_" + tnum + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), (TableIntegratorMaxValue)double.MaxValue);
				}
			}
		}

		// Групповой объект событий
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
			// Bit numbers 0–11 of every input status word share one set of texts, whichever input
			// it is. Bits above 11 have no text defined.
			if (args.EquipEventGroup.Name.StartsWith("СтатусЛогВх")) {
				// Every event group whose name starts with the prefix gets the same twelve texts,
				// so input 5 and input 60 report bit 6 the same way.
				args.DefineEquipEvent(0, "Значение описано константой");
				args.DefineEquipEvent(1, "Параметр вышел за нижнюю уставку");
				args.DefineEquipEvent(2, "Параметр вышел за верхнюю уставку");
				args.DefineEquipEvent(3, "Значение было заменено на резервное");
				args.DefineEquipEvent(4, "Параметр вышел за низ номинального диапазона");
				args.DefineEquipEvent(5, "Параметр вышел за верх номинального диапазона");
				args.DefineEquipEvent(6, "Обрыв датчика");
				args.DefineEquipEvent(7, "Короткое замыкание датчика");
				args.DefineEquipEvent(8, "Некорректная полярность включения датчика");
				// Bit 9 concerns the Modbus RTU link to the sensor, and bit 10 the link to the
				// device itself.
				args.DefineEquipEvent(9, "Нет связи с датчиком по протоколу Modbus RTU");
				args.DefineEquipEvent(10, "Нет связи с ПИК-УВП");
				// Bit 11 is the highest bit with a text. A set bit above it has no text from this
				// method.
				args.DefineEquipEvent(11, "Вход не описан");
			}
		}

		#endregion Таблицы

		/// <summary>
		/// Only the service tables 201674–201687 get an interval, and only when both settings and
		/// table are given. Every other table returns Empty and keeps the span set when it was
		/// defined.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo) {
			// Both arguments must be non-null. With either one null, even a service table falls
			// through to Empty.
			if (equipSettingsInfo != null && tableInfo != null) {
				switch (tableInfo.ParamId) {
					case 201674:
					case 201675:
					case 201676:
					case 201677:
					case 201678:
					case 201679:
					case 201680:
					case 201681:
					case 201682:
					case 201683:
					case 201684:
					case 201685:
					case 201686:
					case 201687:
						// All fourteen service tables get the same span from FromTimes(0, 1, 0).
						// The settings are only checked for null, and none of their values change
						// the result.
						return ArchiveTimeSpan.FromTimes(0, 1, 0);
				}
			}

			// Hourly, daily and common tables reach this line, as do ids that no table uses.
			return ArchiveTimeSpan.Empty;
		}

		/// <summary>
		/// The rule is the same for every table. tableInfo is not examined, so hourly, daily and
		/// service rows are all stamped the same way.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) {
			// Each row time marks the start of the next interval, so an hourly row stamped 11:00
			// covers the hour from 10:00 to 11:00.
			return TableRowTimeTypeEnum.StartNextInterval;
		}
	}
}
