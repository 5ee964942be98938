/*
 * Describes one regulator device type for the surrounding equipment framework: its connection
 * options, its settings, its measured values and channels, its archive table layout and its
 * status-word event bits. The constructor registers every setting, parameter, channel and event
 * group, and the later overrides look up those same entries by their table-string names or numeric
 * ids, so a name or id changed in one place must change in the others. Device responses fill the
 * settings through OnProcessEquipSettingResponses. CheckEquipSettings and OnGetTableSpan then read
 * those stored settings. OnGetVersionGroup sorts version-like strings into groups 0, 1 and 2,
 * which decide how the archive interval is worked out.
 */
namespace ObvaTo.Data
{
	using System;
	using System.Collections.Generic;
	using ObvaTo.Data.Transport;
	
	public sealed class EquipTypeInfo_GallezaRO_2M : EquipTypeInfoGallezaModbus
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal EquipTypeInfo_GallezaRO_2M()
			: base(EquipTypeCodeEnum.GallezaRO_2M, ReprealCodeEnum.GallezaRO_2M)
		{
			
// Runs before any StringTable lookup in this constructor, so every name and label below is read
// only after this call.
ModuleInitializer.Initialize();
		
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			State = UsageStateEnum.Debug;
			Name = StringTable.Get(48218);
			DriverFileName = StringTable.Get(225908);
			this.Purpose = EquipTypePurposeEnum.Regulator;
			this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.None);
			SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
			
			// List-type setting with three fixed entries, each added as a pair of table strings.
			// Its stored value is later passed through OnGetVersionGroup in OnGetTableSpan, so the
			// group of the chosen entry decides how the archive interval is computed.
			var equipSetting_DeviceTypeCode = DefineSettings(new EquipSettingParam(69671, EquipSettingParamPurposeEnum.All, null
				, StringTable.Get(5482), StringTable.Get(5500), EquipSettingParamValueTypeEnum.List));
			equipSetting_DeviceTypeCode.Values.Add(StringTable.Get(225928), StringTable.Get(225968));
			equipSetting_DeviceTypeCode.Values.Add(StringTable.Get(225994), StringTable.Get(226034));
			equipSetting_DeviceTypeCode.Values.Add(StringTable.Get(226060), StringTable.Get(226100));
			// Its value is stored in TempData rather than in the settings themselves, as
			// OnProcessEquipSettingResponses shows.
			DefineSettings(new EquipSettingParam(69323, EquipSettingParamPurposeEnum.All, null, StringTable.Get(5532), StringTable.Get(5560)));
			// Hidden string setting whose value is read from the device (response id 69666).
			// CheckEquipSettings requires it, and OnGetTableSpan reads it as the archive period.
			DefineSettings(new EquipSettingParam(69666, EquipSettingParamPurposeEnum.All, null, StringTable.Get(5652), StringTable.Get(16066), EquipSettingParamValueTypeEnum.String)).Visible = false;
			SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;
			DefineMeasureParam(new MeasureParam(StringTable.Get(5248), 69320, CommonParamEnum.DateTime));
			var measureSystem_1 = new MeasureSystem(1, StringTable.Get(15146));
			DefineMeasureSystem(measureSystem_1);
			DefineMeasureParam(new MeasureParam(measureSystem_1, StringTable.Get(91754), 69644, CommonParamEnum.TemperatureOutside));
			DefineMeasureParam(new MeasureParam(measureSystem_1, StringTable.Get(220728), 69645, CommonParamEnum.TemperatureInside));
			// Four temperature channels, numbered 1 to 4 inside this group, each paired with one
			// Temperature parameter; their names are built from the same format string filled with
			// the channel number.
			var measureChannelGroup_SO = new MeasureChannelGroup(1, StringTable.Get(16582));
			DefineMeasureChannelGroup(measureChannelGroup_SO);
			var measureChannel_SO_in = new MeasureChannel(measureChannelGroup_SO, 1, string.Format(StringTable.Get(5350), 1), measureSystem_1,
				SchemeChannelTypeEnum.SO_in);
			DefineMeasureChannel(measureChannel_SO_in);
			DefineMeasureParam(new MeasureParam(measureChannel_SO_in, StringTable.Get(91766), 69646, CommonParamEnum.Temperature));
			
			var measureChannel_SO_out = new MeasureChannel(measureChannelGroup_SO, 2, string.Format(StringTable.Get(5350), 2), measureSystem_1,
				SchemeChannelTypeEnum.SO_out);
			DefineMeasureChannel(measureChannel_SO_out);
			DefineMeasureParam(new MeasureParam(measureChannel_SO_out, StringTable.Get(91776), 69655, CommonParamEnum.Temperature));

			var measureChannel_ГВС_in = new MeasureChannel(measureChannelGroup_SO, 3, string.Format(StringTable.Get(5350), 3), measureSystem_1,
				SchemeChannelTypeEnum.GVS_in);
			DefineMeasureChannel(measureChannel_ГВС_in);
			DefineMeasureParam(new MeasureParam(measureChannel_ГВС_in, StringTable.Get(220738), 69656, CommonParamEnum.Temperature));
			
			var measureChannel_ГВС_out = new MeasureChannel(measureChannelGroup_SO, 4, string.Format(StringTable.Get(5350), 4), measureSystem_1,
				SchemeChannelTypeEnum.SO_out);
			DefineMeasureChannel(measureChannel_ГВС_out);
			DefineMeasureParam(new MeasureParam(measureChannel_ГВС_out, StringTable.Get(91800), 69657, CommonParamEnum.Temperature));

			// Second group with two flow channels; the ExpenseVolume parameters defined here are
			// used by the archive table fields in OnDefineTableFields.
			var measureChannelGroup_GV = new MeasureChannelGroup(1, StringTable.Get(220750));
			DefineMeasureChannelGroup(measureChannelGroup_GV);
			var measureChannel_GV_in1 = new MeasureChannel(measureChannelGroup_GV, 1, string.Format(StringTable.Get(5350), 1), measureSystem_1,
				SchemeChannelTypeEnum.SO_in);
			DefineMeasureChannel(measureChannel_GV_in1);
			DefineMeasureParam(new MeasureParam(measureChannel_GV_in1, StringTable.Get(223526), 69650, CommonParamEnum.ExpenseVolume));

			// A single channel registered under three scheme channel types at once.
			var measureChannel_SO_in_GVS_out_in = new MeasureChannel(measureChannelGroup_GV, 2, string.Format(StringTable.Get(5350), 2), measureSystem_1,
				SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS);
			DefineMeasureChannel(measureChannel_SO_in_GVS_out_in);
			DefineMeasureParam(new MeasureParam(measureChannel_SO_in_GVS_out_in, StringTable.Get(223536), 69651, CommonParamEnum.ExpenseVolume));

		    // Five status words, each defined on the measure system rather than on a channel. The
		    // names given here are reused as event group names below and matched again in
		    // OnDefineEventBits.
		    DefineMeasureParam(new MeasureParam(measureSystem_1, StringTable.Get(223554), 69616, CommonParamEnum.StatusWord));
		    DefineMeasureParam(new MeasureParam(measureSystem_1, StringTable.Get(223578), 69605, CommonParamEnum.StatusWord));
		    DefineMeasureParam(new MeasureParam(measureSystem_1, StringTable.Get(223604), 69606, CommonParamEnum.StatusWord));
		    DefineMeasureParam(new MeasureParam(measureSystem_1, StringTable.Get(223626), 69607, CommonParamEnum.StatusWord));
		    DefineMeasureParam(new MeasureParam(measureSystem_1, StringTable.Get(223648), 69608, CommonParamEnum.StatusWord));
		    
		    // MeasureParams is indexed by name, so each lookup only works because the matching
		    // status word was defined just above. Each group is attached to the parameter of the
		    // same name.
		    DefineEquipEventGroup(MeasureParams[StringTable.Get(223554)], new
		        EquipEventGroup(StringTable.Get(223554), BitNumberStyleEnum.BitNumber));
		    DefineEquipEventGroup(MeasureParams[StringTable.Get(223578)], new
		        EquipEventGroup(StringTable.Get(223578), BitNumberStyleEnum.BitNumber));
		    DefineEquipEventGroup(MeasureParams[StringTable.Get(223604)], new
		        EquipEventGroup(StringTable.Get(223604), BitNumberStyleEnum.BitNumber));
		    DefineEquipEventGroup(MeasureParams[StringTable.Get(223626)], new
		        EquipEventGroup(StringTable.Get(223626), BitNumberStyleEnum.BitNumber));
		    DefineEquipEventGroup(MeasureParams[StringTable.Get(223648)], new
		        EquipEventGroup(StringTable.Get(223648), BitNumberStyleEnum.BitNumber));
        }
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override int OnGetVersionGroup(string version)
		{
			var parts = GetVersionParts(version, 2, 4);
			
			if(parts != null)
			{
				if(parts[0] == 76 &&
               parts[1] == 11 &&
               parts[2] == 2 &&
               parts[3] == 1)
            		return 0;
				if(parts[0] == 76 && 
				   parts[1] == 11 && 
				   parts[2] == 2)
					return 1;
				if(parts[0] == 76 && parts[1] == 11 && parts[2] == 3)
					return 2;
			}
			
			return -1;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override EquipSettingsCheckResultEnum CheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason
			)
		{
			var result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;
			// Null here means the device never answered for id 69666, or its answer was not
			// stored.
			if (equipSettings[StringTable.Get(5652)] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;
			
			return result;
		}    

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach(var resp in responses)
			{
				var respData = ResponseData.Parse(resp);
				
				switch(resp.ParamId)
				{
					case 69323:
						esProcessInfo.EquipSettingsInfo.TempData[StringTable.Get(5532)] = respData.Values[0];
						break;
					case 69666:
						esProcessInfo.EquipSettingsInfo[StringTable.Get(5652)] = respData.Values[0];
						break;
					case 69671:
						esProcessInfo.EquipSettingsInfo[StringTable.Get(5482)] = respData.Values[0];
						break;
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override void OnDefineTableFields(TableFieldsArgs args)
		{
			if(args.Table.ParamId == 69667)
			{
				args.GetFields().Add(new
					TableFieldInfo(StringTable.Get(5248), new
						TableFieldDataType(typeof(DateTime))));
                // Temperatures are stored in tenths and divided by 10, so a raw 215 becomes 21.5
                // °C. Fields built with a MeasureParam link to a parameter defined in the
                // constructor; the ones built with a name only have no linked parameter.
                args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(91754)], StringTable.Get(91754),
	                MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(StringTable.Get(226126), MeasureUnitTypeEnum.Celsius,
                	new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(220728)], StringTable.Get(220728),
	                MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(StringTable.Get(226146), MeasureUnitTypeEnum.Celsius,
                	new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
	
				args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(91766)], StringTable.Get(91766),
		                MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(StringTable.Get(226164), MeasureUnitTypeEnum.Celsius,
                	new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(StringTable.Get(226182), MeasureUnitTypeEnum.Celsius,
	                new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));

				args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(91776)], StringTable.Get(91776),
	                MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(StringTable.Get(226202), MeasureUnitTypeEnum.Celsius,
                	new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
				
                args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(220738)], StringTable.Get(220738),
	                MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(StringTable.Get(226222), MeasureUnitTypeEnum.Celsius,
                	new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
	
				args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(91800)], StringTable.Get(91800),
		                MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                args.GetFields().Add(new TableFieldInfo(StringTable.Get(226242), MeasureUnitTypeEnum.Celsius,
                	new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double));
                
				// Flow fields carry no ConvertInfo, so their stored value is used as is, in cubic
				// meters per hour.
				args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(223526)], StringTable.Get(223526),
					MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
				args.GetFields().Add(new TableFieldInfo(MeasureParams[StringTable.Get(223536)], StringTable.Get(223536),
					MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));


				// One Int16 event field per status word, added through AddEventField rather than
				// GetFields, using the same names as the event groups defined in the constructor.
				args.AddEventField(new
					TableFieldInfo(MeasureParams[StringTable.Get(223554)], StringTable.Get(223554),
						TableFieldDataType.Int16));
				args.AddEventField(new
					TableFieldInfo(MeasureParams[StringTable.Get(223578)], StringTable.Get(223578),
						TableFieldDataType.Int16));
				args.AddEventField(new
					TableFieldInfo(MeasureParams[StringTable.Get(223604)], StringTable.Get(223604),
						TableFieldDataType.Int16));
				args.AddEventField(new
					TableFieldInfo(MeasureParams[StringTable.Get(223626)], StringTable.Get(223626),
						TableFieldDataType.Int16));
				args.AddEventField(new
					TableFieldInfo(MeasureParams[StringTable.Get(223648)], StringTable.Get(223648),
						TableFieldDataType.Int16));

			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo,
            TableParamInfo? tableParamInfo)
		{
			if(equipSettingsInfo != null && tableInfo != null)
			{
				if(tableInfo.ParamId == 69667)
				{
					var groupIndex = OnGetVersionGroup(equipSettingsInfo[StringTable.Get(5482)]);
					
					// Group 2 stores the archive period as one of fifteen fixed table strings,
					// which map to 1, 2, 5, 6, 10, 15, 20 and 30 minutes, and then to 1, 2, 3, 4,
					// 6, 8 and 12 hours. An exact string comparison is used, so any other value
					// falls through to Empty.
					if(groupIndex == 2)
					{
						var archivePeriod = equipSettingsInfo[StringTable.Get(5652)];
						
						if(archivePeriod == StringTable.Get(8736))
							return ArchiveTimeSpan.FromTimes(0, 1, 0);
						if(archivePeriod == StringTable.Get(8766))
							return ArchiveTimeSpan.FromTimes(0, 2, 0);
						if(archivePeriod == StringTable.Get(8796))
							return ArchiveTimeSpan.FromTimes(0, 5, 0);
						if(archivePeriod == StringTable.Get(8840))
							return ArchiveTimeSpan.FromTimes(0, 6, 0);
						if(archivePeriod == StringTable.Get(8876))
							return ArchiveTimeSpan.FromTimes(0, 10, 0);
						if(archivePeriod == StringTable.Get(8908))
							return ArchiveTimeSpan.FromTimes(0, 15, 0);
						if(archivePeriod == StringTable.Get(8936))
							return ArchiveTimeSpan.FromTimes(0, 20, 0);
						if(archivePeriod == StringTable.Get(9750))
							return ArchiveTimeSpan.FromTimes(0, 30, 0);
						if(archivePeriod == StringTable.Get(16322))
							return ArchiveTimeSpan.FromTimes(1, 0, 0);
						if(archivePeriod == StringTable.Get(16344))
							return ArchiveTimeSpan.FromTimes(2, 0, 0);
						if(archivePeriod == StringTable.Get(16368))
							return ArchiveTimeSpan.FromTimes(3, 0, 0);
						if(archivePeriod == StringTable.Get(16392))
							return ArchiveTimeSpan.FromTimes(4, 0, 0);
						if(archivePeriod == StringTable.Get(16416))
							return ArchiveTimeSpan.FromTimes(6, 0, 0);
						if(archivePeriod == StringTable.Get(16442))
							return ArchiveTimeSpan.FromTimes(8, 0, 0);
						if(archivePeriod == StringTable.Get(16468))
							return ArchiveTimeSpan.FromTimes(12, 0, 0);
					}
					else if(groupIndex == 1)
					{
						int seconds = 5;
						// If parsing fails, int.TryParse sets seconds to 0, and the span becomes 0
						// hours, 0 minutes, 0 seconds.
						int.TryParse(equipSettingsInfo[StringTable.Get(5652)], out seconds);
						
						int hours = seconds / 3600;
						int minutes = (seconds % 3600) / 60;
						int sec = seconds % 60;
						
						return ArchiveTimeSpan.FromTimes(hours, minutes, sec);
					}
				}
			}
			
			// Reached for group 0, for -1, for an unmatched group-2 string, and for any other
			// table.
			return ArchiveTimeSpan.Empty;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
		{
			// Checks for an empty table list before indexing into Tables by id.
			if(Tables.Count == 0)	//Если в прописанной информации по оборудованию таблиц нет, 
				return null;		//то вставлять ничего нет смысла
			// Only the span registered for the hourly archive type maps to table 69667. Every
			// other span, including Empty, gives null.
			if(archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
				return Tables[69667];

			return null;
		}		
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal override void OnDefineEventBits(EventBitsArgs args)
        {
            if (args.GetEventGroup().Name == StringTable.Get(223554))
            {
                args.SetBitName(0, StringTable.Get(223674));
                args.SetBitName(1, StringTable.Get(223708));
                args.SetBitName(2, StringTable.Get(223742));
                args.SetBitName(3, StringTable.Get(223776));
                args.SetBitName(4, StringTable.Get(223810));
                args.SetBitName(5, StringTable.Get(223844));
            }
            // These are separate if statements rather than else-if, so every name is compared.
            // Each group name is a different table string, so at most one block should match.
            if (args.GetEventGroup().Name == StringTable.Get(223578))
            {
                args.SetBitName(0, StringTable.Get(223878));
                args.SetBitName(1, StringTable.Get(223932));
                args.SetBitName(2, StringTable.Get(223984));
                args.SetBitName(3, StringTable.Get(224036));
                args.SetBitName(4, StringTable.Get(224090));
                args.SetBitName(5, StringTable.Get(224144));
            }
            if (args.GetEventGroup().Name == StringTable.Get(223604))
            {
                args.SetBitName(0, StringTable.Get(224202));
                args.SetBitName(1, StringTable.Get(224256));
                args.SetBitName(2, StringTable.Get(224310));
                args.SetBitName(3, StringTable.Get(224352));
                args.SetBitName(4, StringTable.Get(224394));
                args.SetBitName(5, StringTable.Get(224436));
            }
            if (args.GetEventGroup().Name == StringTable.Get(223626))
            {
                args.SetBitName(0, StringTable.Get(224466));
                args.SetBitName(1, StringTable.Get(224526));
                args.SetBitName(2, StringTable.Get(224586));
                args.SetBitName(3, StringTable.Get(224648));
                args.SetBitName(4, StringTable.Get(224710));
                args.SetBitName(5, StringTable.Get(224772));
                args.SetBitName(6, StringTable.Get(224834));
                args.SetBitName(7, StringTable.Get(224904));
            }
            if (args.GetEventGroup().Name == StringTable.Get(223648))
            {
                args.SetBitName(0, StringTable.Get(224974));
                args.SetBitName(1, StringTable.Get(225004));
                args.SetBitName(2, StringTable.Get(225030));
                args.SetBitName(3, StringTable.Get(225056));
            }
        }
    }
}
