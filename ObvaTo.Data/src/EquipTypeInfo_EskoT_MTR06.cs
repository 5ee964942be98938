/*
 * Describes one device type to the EquipTypeInfo framework. The constructor sets the driver DLL,
 * the allowed connection groups, the device settings, three measuring systems with two channels
 * each, their measure parameters and three time-keyed archive tables. The overrides build on that
 * registry. OnDefineTable lays out archive columns by looking parameters up by the names the
 * constructor generated. OnGetEquipEvents turns each system's status-word bits into events, and
 * the settings overrides store device replies and check that version data is present. Those
 * generated strings are the only link between constructor and overrides, so any renamed parameter
 * must be renamed in every place it is formatted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
	{
	public sealed class EquipTypeInfo_EskoT_MTR06 : EquipTypeInfo
		{
		/// <summary>
		/// Registration order matters: MeasureParams lookups later in this constructor and in
		/// OnDefineTable rely on names defined earlier, and the systems and channels must exist
		/// before OnGetEquipEvents searches them.
		/// </summary>
		internal EquipTypeInfo_EskoT_MTR06(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Custom)
			{
			{
			// The inner braces only group the capability and transport setup; they add no scope
			// that later code depends on.
			Capability              = (EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives);
			DriverFileName          = "Esco_mtr_06.dll";
			DefaultBusAddress       = 0;

			// Every connection group is enabled with ConnectionTypeCaseEnum.All; a group left out
			// of this list is not enabled for this device type by this constructor.
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort              , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem                , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV                 , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV                 , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV                 , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX         , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS            , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS       , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS       , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS                 , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730      , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM              , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet      , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS           , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel             , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte                , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite            , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus            , ConnectionTypeCaseEnum.All);
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902             , ConnectionTypeCaseEnum.All);
			}

			// Version is a list setting whose single entry has key "96"; OnGetVersionGroup accepts
			// a version string only if it contains that substring.
			DefineSettings(new EquipSettingParam(0xF833, EquipSettingParamPurposeEnum.All, null, "Version"         , "Версия прибора"       , EquipSettingParamValueTypeEnum.List  )).values.Add(96.ToString() , "ЭСКО МТР-06");
			DefineSettings(new EquipSettingParam(0xF82D, EquipSettingParamPurposeEnum.All, null, "SerialNumber"    , "Заводской номер прибора")                                  );
			// ExtendedVersion starts at "1" and is later overwritten from the 0xF82E reply;
			// OnCheckEquipSettings reports NoVersion while it is null.
			DefineSettings(new EquipSettingParam(0xF82E, EquipSettingParamPurposeEnum.Equip, null, "ExtendedVersion", "Версия статистики"   , EquipSettingParamValueTypeEnum.String)).DefaultValue = 1.ToString();
			{
			// This setting uses parameter id 0x0000 and purpose None, and it offers two
			// archive-reading choices keyed "1" and "4", with "4" as the default.
			var info = DefineSettings(new EquipSettingParam(0x0000, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Алгоритм чтения архивов", EquipSettingParamValueTypeEnum.List));
			info.values.Add("1", "запрос записи 256 байт");
			info.values.Add("4", "найти запись по дате и времени");
			info.DefaultValue = "4";
			}

			SchemeSystemType = (SchemeSystemTypeEnum.SO|SchemeSystemTypeEnum.GVS|SchemeSystemTypeEnum.HVS|SchemeSystemTypeEnum.Refill|SchemeSystemTypeEnum.SV|SchemeSystemTypeEnum.STV);

			// Only Time carries a device parameter id; the other three device-wide values and Tвкл
			// are defined by name and common kind alone.
			DefineMeasureParam(new MeasureParam("Time" , 0xF832, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("tхв"                  , CommonParamEnum.TemperatureColdWater));
			DefineMeasureParam(new MeasureParam("Pхв"                  , CommonParamEnum.PressureColdWater   ));
			DefineMeasureParam(new MeasureParam("tнар"                 , CommonParamEnum.TemperatureOutside  ));
			DefineMeasureParam(new MeasureParam("Tвкл"                 , CommonParamGroupEnum.TimeWork).SetIsNoDefault());

			// Parameter ids for the per-system values; the suffix _1.._3 is the system number and,
			// for G, t and P, the leading 1/2 is the channel number.
			const Int32           StatusWord_1_ParamId    = 0xF816;
			const Int32           StatusWord_2_ParamId    = 0xF821;
			const Int32           StatusWord_3_ParamId    = 0xF82C;
			                      
			const Int32           Gm1_1_ParamId           = 0xF811;
			const Int32           Gm2_1_ParamId           = 0xF812;
			const Int32           Gm1_2_ParamId           = 0xF81C;
			const Int32           Gm2_2_ParamId           = 0xF81D;
			const Int32           Gm1_3_ParamId           = 0xF827;
			const Int32           Gm2_3_ParamId           = 0xF828;
			                      
			const Int32           Gv1_1_ParamId           = 0xF80C;
			const Int32           Gv2_1_ParamId           = 0xF80D;
			const Int32           Gv1_2_ParamId           = 0xF817;
			const Int32           Gv2_2_ParamId           = 0xF818;
			const Int32           Gv1_3_ParamId           = 0xF822;
			const Int32           Gv2_3_ParamId           = 0xF823;
			                      
			const Int32           t_1_1_ParamId           = 0xF80E;
			const Int32           t_2_1_ParamId           = 0xF80F;
			const Int32           t_1_2_ParamId           = 0xF819;
			const Int32           t_2_2_ParamId           = 0xF81A;
			const Int32           t_1_3_ParamId           = 0xF824;
			const Int32           t_2_3_ParamId           = 0xF825;

			const Int32           P_1_1_ParamId           = 0xF813;
			const Int32           P_2_1_ParamId           = 0xF814;
			const Int32           P_1_2_ParamId           = 0xF81E;
			const Int32           P_2_2_ParamId           = 0xF81F;
			const Int32           P_1_3_ParamId           = 0xF829;
			const Int32           P_2_3_ParamId           = 0xF82A;

			// Indexed by system number minus one, so system 1 reads StatusWord_1_ParamId.
			int[] statusWord =
				{
				StatusWord_1_ParamId,
				StatusWord_2_ParamId,
				StatusWord_3_ParamId,
				};

			// Row is system number minus one and column is channel number minus one: for system 2,
			// channel 1 the loop reads gm[1,0], which is Gm1_2_ParamId.
			int[,] gm = new int[3,2]
				{
				{Gm1_1_ParamId , Gm2_1_ParamId},
				{Gm1_2_ParamId , Gm2_2_ParamId},
				{Gm1_3_ParamId , Gm2_3_ParamId},
				};
			int[,] gv = new int[3,2]
				{
				{Gv1_1_ParamId , Gv2_1_ParamId},
				{Gv1_2_ParamId , Gv2_2_ParamId},
				{Gv1_3_ParamId , Gv2_3_ParamId},
				};
			int[,] t = new int[3,2]
				{
				{t_1_1_ParamId , t_2_1_ParamId},
				{t_1_2_ParamId , t_2_2_ParamId},
				{t_1_3_ParamId , t_2_3_ParamId},
				};
			int[,] p = new int[3,2]
				{
				{P_1_1_ParamId , P_2_1_ParamId},
				{P_1_2_ParamId , P_2_2_ParamId},
				{P_1_3_ParamId , P_2_3_ParamId},
				};

			// A single channel group is shared by all six channels, so channels are told apart by
			// system plus channel number, not by group.
			var measureChannelGroup = new MeasureChannelGroup();
			DefineMeasureChannelGroup(measureChannelGroup);

			for(int i = 1 ; i <= 3 ; i++)
				{
				// System numbers 1..3 are what OnGetEquipEvents parses back out of the event group
				// name to find the system.
				var system = new MeasureSystem(i, String.Format("ТВ{0}", i));
				DefineMeasureSystem(system);

				const Boolean isHistory = true;
				// The status word is defined with isHistory set and StatusWordFormatEnum.Binary,
				// and becomes the bit source for this system's event group.
				DefineMeasureParam(new MeasureParam  (system, String.Format("Ошибки_{0}", i), statusWord[i - 1], isHistory, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

				// The group name must be exactly "Ошибки_" followed by the system number, because
				// OnGetEquipEvents strips the first 7 characters and parses the rest as an Int32.
				DefineEquipEventGroup(MeasureParams[String.Format("Ошибки_{0}", i)], new EquipEventGroup (String.Format("Ошибки_{0}", i), BitNumberStyleEnum.BitNumber));

				DefineMeasureParam(new MeasureParam  (system, String.Format("Q_{0}", i)   , CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam  (system, String.Format("Tн_{0}", i)  , CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam  (system, String.Format("TGmin_{0}", i), CommonParamGroupEnum.TimeGLessGmin));
				DefineMeasureParam(new MeasureParam  (system, String.Format("TGmax_{0}", i), CommonParamGroupEnum.TimeGMoreGmax));
				DefineMeasureParam(new MeasureParam  (system, String.Format("Tdtmin_{0}", i), CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
				DefineMeasureParam(new MeasureParam  (system, String.Format("Tтн_{0}", i) , CommonParamGroupEnum.TimeIdle));

				// M3_i belongs to the system, not to a channel, and is archived as a Weight delta
				// alongside the channel masses.
				DefineMeasureParam(new MeasureParam(system, String.Format("M3_{0}", i), CommonParamEnum.Weight));

				// channel is always set by the switch because j only takes 1 or 2; the default
				// branch is never reached.
				MeasureChannel? channel = null; for(int j = 1 ; j <= 2 ; j++)
					{
					switch(j)
						{
						// Channel 1 takes the supply-side scheme roles and channel 2 the
						// return-side ones, including SO_out_rev; both can also serve as Refill,
						// HVS or STV.
						case 1: channel = new MeasureChannel(measureChannelGroup, j, String.Format("Канал {0}", j), system ,SchemeChannelTypeEnum.SO_in,SchemeChannelTypeEnum.GVS_in,SchemeChannelTypeEnum.Refill,SchemeChannelTypeEnum.HVS,SchemeChannelTypeEnum.STV); break;
						case 2: channel = new MeasureChannel(measureChannelGroup, j, String.Format("Канал {0}", j), system ,SchemeChannelTypeEnum.SO_out,SchemeChannelTypeEnum.GVS_out,SchemeChannelTypeEnum.SO_out_rev,SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV); break;
						default: break;
						}
					DefineMeasureChannel(channel);

					// Names put the channel before the system: j=1, i=2 gives "GM1_2" with id
					// gm[1,0]. M and V have no device id of their own.
					DefineMeasureParam(new MeasureParam(channel, String.Format("GM{0}_{1}", j, i), gm[i - 1, j - 1], CommonParamEnum.ExpenseWeight));
					DefineMeasureParam(new MeasureParam(channel, String.Format("GV{0}_{1}", j, i), gv[i - 1, j - 1], CommonParamEnum.ExpenseVolume));
					DefineMeasureParam(new MeasureParam(channel, String.Format("M{0}_{1}" , j, i)                 , CommonParamEnum.Weight             ));
					DefineMeasureParam(new MeasureParam(channel, String.Format("V{0}_{1}" , j, i)                 , CommonParamEnum.Volume             ));
					DefineMeasureParam(new MeasureParam(channel, String.Format("t{0}_{1}" , j, i), t [i - 1, j - 1], CommonParamEnum.Temperature        ));
					DefineMeasureParam(new MeasureParam(channel, String.Format("P{0}_{1}" , j, i), p [i - 1, j - 1], CommonParamEnum.Pressure           ));
					}
				}

			// All three archives are keyed by time; their ids must match the constants switched on
			// in OnDefineTable, or those tables get no columns from it.
			DefineTable(new TableInfo(0xF82F, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour , 1504 , 0));
			DefineTable(new TableInfo(0xF830, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day  , 512  , 0));
			DefineTable(new TableInfo(0xF831, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 30   , 0));
			}

		/// <summary>
		/// Every table of this device, hour, day or month, uses the StartNextInterval row time
		/// type, whatever tableInfo says.
		/// </summary>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
			{
			return(TableRowTimeTypeEnum.StartNextInterval);
			}

		/// <summary>
		/// Both failures set the same NoVersion flag with |=, so the caller cannot tell a bad main
		/// version from a missing ExtendedVersion.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
			{
			var result = EquipSettingsCheckResultEnum.Ok;

			// OnGetVersionGroup returns -1 for any version string that is blank or lacks "96".
			if(OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
			if(equipSettings["ExtendedVersion"]        == null) result |= EquipSettingsCheckResultEnum.NoVersion;

			return(result);
			}

		protected override Int32 OnGetVersionGroup(String version)
			{
			// A substring test, not equality: "96" yields group 0, while null, whitespace or "95"
			// yield -1.
			if(!version.IsNullOrWhiteSpace() && version.Contains("96")) return(0);

			return(-1);
			}

		/// <summary>
		/// Only replies for the three setting ids are used; each takes just the first parsed value,
		/// and other ids are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
			{
			foreach(var response in responses)
				{
				var data = ResponseData.Parse(response);
				switch(response.ParamId)
					{
					// The serial number goes into TempData, not the settings indexer, so
					// OnCheckEquipSettings does not see it.
					case 0xF82D: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0]; break;
					case 0xF82E: esProcessInfo.EquipSettingsInfo["ExtendedVersion"]       = data.Values[0]; break;
					case 0xF833: esProcessInfo.EquipSettingsInfo["Version"]               = data.Values[0]; break;
					default: break;
					}
				}
			}

		/// <summary>
		/// The hour, day and month archives get an identical column layout; any other table id adds
		/// no fields here.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
			{
			const Int32           tableHour         = 0xF82F;
			const Int32           tableDay          = 0xF830;
			const Int32           tableMonth        = 0xF831;

			switch(args.Table.ParamId)
				{
				case tableHour :
				case tableDay  :
				case tableMonth:
					{
					// Column order is time, then the three device-wide readings, then the on-time
					// counter, then one block per system; each lookup name must match a name
					// defined in the constructor.
					args.Fields.Add(new TableFieldInfo(MeasureParam.NameOfTime                         , new TableFieldDataType(typeof(DateTime))));
					args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius   , TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["tнар"], "tнар", MeasureUnitTypeEnum.Celsius   , TableFieldDataType.Double));

					// Counters go through DefineMakeDelta with a TableIntegratorMaxValue, while
					// temperatures and pressures are added as plain fields.
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000);

					
					// Per system, in order: Q, M1 and M2, M3, V1 and V2, t1 and t2, P1 and P2,
					// five hour counters, then the status word.
					for(int i = 1 ; i <= 3 ; i++)
						{
						// Q_i uses the 100 000 max value, masses and volumes use 100 000 000, and
						// the hour counters use 1 000 000.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Q_{0}"     , i)], String.Format("Q_{0}"     , i), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000  );

						for(int j = 1 ; j <= 2 ; j++)
							{
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("M{0}_{1}"  , j, i)], String.Format("M{0}_{1}"  , j, i), MeasureUnitTypeEnum.Ton        , TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000_000);
							}
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("M3_{0}"    , i)], String.Format("M3_{0}"    , i), MeasureUnitTypeEnum.Ton        , TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000_000);

						for(int j = 1 ; j <= 2 ; j++)
							{
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("V{0}_{1}"  , j, i)], String.Format("V{0}_{1}"  , j, i), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000_000);
							}

						for(int j = 1 ; j <= 2 ; j++)
							{
							args.Fields.Add(new TableFieldInfo(MeasureParams[String.Format("t{0}_{1}"  , j, i)], String.Format("t{0}_{1}"  , j, i), MeasureUnitTypeEnum.Celsius   , TableFieldDataType.Double));
							}
						for(int j = 1 ; j <= 2 ; j++)
							{
							args.Fields.Add(new TableFieldInfo(MeasureParams[String.Format("P{0}_{1}"  , j, i)], String.Format("P{0}_{1}"  , j, i), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
							}

						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Tн_{0}"    , i)], String.Format("Tн_{0}"    , i), MeasureUnitTypeEnum.Hour       , TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("TGmin_{0}"  , i)], String.Format("TGmin_{0}"  , i), MeasureUnitTypeEnum.Hour       , TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("TGmax_{0}"  , i)], String.Format("TGmax_{0}"  , i), MeasureUnitTypeEnum.Hour       , TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Tdtmin_{0}" , i)], String.Format("Tdtmin_{0}" , i), MeasureUnitTypeEnum.Hour       , TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000);

						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[String.Format("Tтн_{0}"   , i)], String.Format("Tтн_{0}"   , i), MeasureUnitTypeEnum.Hour       , TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000);

						// The status word is added through DefineEventPair as an Int32 field, the
						// archive column whose bits OnGetEquipEvents describes.
						args.DefineEventPair(new TableFieldInfo(MeasureParams[String.Format("Ошибки_{0}", i)], String.Format("Ошибки_{0}", i), TableFieldDataType.Int32));
						}
					break;
					}
				default: break;
				}
			}

		/// <summary>
		/// Groups whose name does not contain "Ошибки_" get no events from this method.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
			{
			if(args.EquipEventGroup.Name.Contains("Ошибки_"))
				{
				// "Ошибки_" is 7 characters, so "Ошибки_2" becomes "2" and selects system 2; First
				// throws if no system or channel with that number exists.
				var sysNumber = Int32.Parse(args.EquipEventGroup.Name.Remove(0, 7));
				var system    = MeasureSystems.First(it => it.Number == sysNumber);
				var channel_1 = system.Channels.First(it => it.Number == 1);
				var channel_2 = system.Channels.First(it => it.Number == 2);

				// The first number is the bit position in the status word, as set by
				// BitNumberStyleEnum.BitNumber on the group: bits 0 and 2 concern channel 1, bits
				// 1 and 3 channel 2.
				args.DefineEquipEvent( 0, "G1 < G1min"                 ).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo             , channel_1);
				args.DefineEquipEvent( 1, "G2 < G2min"                 ).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo             , channel_2);

				args.DefineEquipEvent( 2, "G1 > G1max"                 ).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi             , channel_1);
				args.DefineEquipEvent( 3, "G2 > G2max"                 ).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi             , channel_2);

				// Bit 4 is tied to both channels of the system, bit 5 to no channel.
				args.DefineEquipEvent( 4, "dt1-2 не в допуске"         ).DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo      , channel_1, channel_2);
				args.DefineEquipEvent( 5, "dt2-3 не в допуске"         ).DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo      );


				// Bit 7 marks a system-level failure with no channel attached.
				args.DefineEquipEvent( 7, "Техническая неисправность"  ).DefineMeaning(CommonEventTypeEnum.Failure_System                                       );
				}
			}
		}
	}
