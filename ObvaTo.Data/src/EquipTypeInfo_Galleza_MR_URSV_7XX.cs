/*
 * Describes one device type to the host framework. The constructor registers settings, measured
 * parameters, four channels, status-word event groups and archive tables, each under a numeric
 * parameter id. The overrides supply the details the framework asks for later.
 * OnProcessEquipSettingResponses copies settings responses into named keys, OnCheckEquipSettings
 * checks those keys and the version, and OnGetTableSpan reads "UnitCode1" to give the interval
 * archive its step. OnDefineTable sets the byte layout of each archive record, and
 * OnGetEquipEvents names the bits of each status word. Keys and parameter names are matched by
 * exact text, so they must stay identical everywhere they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// МР УРСВ-7Х0
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_7XX : EquipTypeInfoGallezaModbus
	{
		/// <summary>
		/// Everything the device type exposes is defined here, in order. Later lookups such as
		/// this.MeasureParams["ОбщиеНС"] and this.Tables[145026] only work after the matching
		/// Define call has run above them.
		/// </summary>
		public EquipTypeInfo_Galleza_MR_URSV_7XX( EquipTypeInfoSettings settings ) : base( settings, EquipTypeCategoryEnum.GallezaModbus)
		{

			// The device supports reading current parameters and archives.
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			//Настройки прибора.
			this.DefineSettings( new EquipSettingParam( 145024, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List ) ).values.Add( "GALLEZA 77.00.01.00", "77.00.01.00" );
			// The serial number is defined as a setting, but its response is stored in TempData
			// rather than in the settings keys, so OnCheckEquipSettings never sees it.
			this.DefineSettings( new EquipSettingParam( 144305, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));		
			// The stored value is the result of EquipTypeHelper.GetExtendedVersion, not the raw
			// response. Its absence makes OnCheckEquipSettings report NoVersion.
			this.DefineSettings( new EquipSettingParam( 145025, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String ) ).ReadOnly = true;

			// The list keys "0" to "20" are the codes the device returns for the interval archive
			// period. OnGetTableSpan switches on exactly these strings, so adding or renumbering
			// an entry here needs the same change there.
			EquipSettingParam sctrlCodePeriodIntArchive = this.DefineSettings( new EquipSettingParam( 144266, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Период интервального архива", EquipSettingParamValueTypeEnum.List ) );
			sctrlCodePeriodIntArchive.values.Add( "0", "5 сек" );
			sctrlCodePeriodIntArchive.values.Add( "1", "10 сек" );
			sctrlCodePeriodIntArchive.values.Add( "2", "15 сек" );
			sctrlCodePeriodIntArchive.values.Add( "3", "20 сек" );
			sctrlCodePeriodIntArchive.values.Add( "4", "30 сек" );
			sctrlCodePeriodIntArchive.values.Add( "5", "1 мин" );
			sctrlCodePeriodIntArchive.values.Add( "6", "2 мин" );
			sctrlCodePeriodIntArchive.values.Add( "7", "5 мин" );
			sctrlCodePeriodIntArchive.values.Add( "8", "6 мин" );
			sctrlCodePeriodIntArchive.values.Add( "9", "10 мин" );
			sctrlCodePeriodIntArchive.values.Add( "10", "15 мин" );
			sctrlCodePeriodIntArchive.values.Add( "11", "20 мин" );
			sctrlCodePeriodIntArchive.values.Add( "12", "30 мин" );
			sctrlCodePeriodIntArchive.values.Add( "13", "1 час" );
			sctrlCodePeriodIntArchive.values.Add( "14", "2 часа" );
			sctrlCodePeriodIntArchive.values.Add( "15", "3 часа" );
			sctrlCodePeriodIntArchive.values.Add( "16", "4 часа" );
			sctrlCodePeriodIntArchive.values.Add( "17", "6 часов" );
			sctrlCodePeriodIntArchive.values.Add( "18", "8 часов" );
			sctrlCodePeriodIntArchive.values.Add( "19", "12 часов" );
			sctrlCodePeriodIntArchive.values.Add( "20", "24 часа" );
			
			// Unlike the neighbouring UnitCode settings, this one is a plain string rather than a
			// list. OnCheckEquipSettings still requires it to be present.
			this.DefineSettings( new EquipSettingParam( 144678, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Количество каналов", EquipSettingParamValueTypeEnum.String ) );
			// Only codes "0" to "3" have captions here. The stored value is whatever the device
			// returned, with no range check.
			EquipSettingParam tctrlConfigTypeEquip = this.DefineSettings( new EquipSettingParam( 144679, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Конфигурация прибора. Тип", EquipSettingParamValueTypeEnum.List ) );
			tctrlConfigTypeEquip.values.Add( "0", "УРСВ-7X0" );
			tctrlConfigTypeEquip.values.Add( "1", "УРСВ-722" );
			tctrlConfigTypeEquip.values.Add( "2", "3х лучевой" );
			tctrlConfigTypeEquip.values.Add( "3", "УРСВ-744" );

			// Codes "0" and "1" select between the two configuration captions.
			EquipSettingParam tctrlConfiguraEquip = this.DefineSettings( new EquipSettingParam( 144681, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Конфигурация прибора. Конф", EquipSettingParamValueTypeEnum.List ) );
			tctrlConfiguraEquip.values.Add( "0", "Многоканал." );
			tctrlConfiguraEquip.values.Add( "1", "Многолучев." );
			
			// Unlike the other settings, this one uses purpose Equip instead of All. Id 144715 is
			// reused below for the "КСПО" measured parameter.
			EquipSettingParam spCrcSoftware = this.DefineSettings( new EquipSettingParam( 144715, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО" ) );
			spCrcSoftware.ReadOnly = true;

			// The device can be used in four scheme system types, combined as bit flags.
			this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Each array holds one parameter id per channel, so channel i uses element i - 1. For
			// example, channel 3 reads V+ from 144315 and Q from 144868.
			int[] arrV1plus = { 144311, 144313, 144315, 144317 };
			int[] arrV1minus = { 144312, 144314, 144316, 144318 };
			int[] arrQ1 = { 144866, 144867, 144868, 144869 };
			int[] arrStatusNS = { 144723, 144724, 144725, 144726 };

			//Параметры измерения.
			this.DefineMeasureParam( new MeasureParam( "Time", 144302, CommonParamEnum.DateTime ) );
			// This uses the same id as the CrcSoftware setting, so the checksum is available both
			// as a setting and as a measured value.
			DefineMeasureParam( new MeasureParam( "КСПО", 144715, CommonParamEnum.CrcSoftware ) );

			//Система-ИС.
			MeasureSystem msSysIS = new MeasureSystem( 1, "ИС" );
			// The system must be defined before the channels and status-word parameters that refer
			// to msSysIS.
			this.DefineMeasureSystem( msSysIS );
			// The general status word and the failures word are system-level parameters. Their
			// names are the keys used by DefineEquipEventGroup below and by the archive field
			// definitions in OnDefineTable.
			this.DefineMeasureParam( new MeasureParam( msSysIS, "ОбщиеНС", 144719, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );
			this.DefineMeasureParam( new MeasureParam( msSysIS, "Отказы", 144720, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ) );

			// All four channels share a single channel group.
			MeasureChannelGroup mcgroupChannels = new MeasureChannelGroup();
			this.DefineMeasureChannelGroup( mcgroupChannels );

			MeasureChannel mcCurr = null;
			// Channels are numbered 1 to 4. OnGetEquipEvents relies on these numbers when it
			// parses the channel out of a group name like "НС3".
			for( int i = 1; i <= 4; i++ )
			{
				// Each channel may be assigned any of five scheme channel types.
				mcCurr = new MeasureChannel( mcgroupChannels, i, string.Format( "Канал {0}", i ), msSysIS, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill );
				this.DefineMeasureChannel( mcCurr );
				// The names built here, such as "V2плюс", are looked up by exact text in
				// OnDefineTable, so renaming one breaks the archive definitions.
				this.DefineMeasureParam( new MeasureParam( mcCurr, "V" + i + "плюс", arrV1plus[i - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume ) );
				this.DefineMeasureParam( new MeasureParam( mcCurr, "V" + i + "минус", arrV1minus[i - 1], CommonParamEnum.VolumeReverse, CommonParamEnum.Volume ) );
				this.DefineMeasureParam( new MeasureParam( mcCurr, "Q" + i, arrQ1[i - 1], CommonParamEnum.ExpenseVolume ) );
				// TНС has no parameter id, so it is not read as a current value. It only gets an
				// archive field in OnDefineTable.
				this.DefineMeasureParam( new MeasureParam( mcCurr, "TНС" + i, CommonParamEnum.TimeIdleChannel ) );
				// The per-channel status word is named "НС1" to "НС4". Each name later becomes an
				// event group whose bits are described in the "НС" branch of OnGetEquipEvents.
				this.DefineMeasureParam( new MeasureParam( mcCurr, "НС" + i, arrStatusNS[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel ) );
			}

			//Определения глобальных пар СС/СекрСС.
			this.DefineEquipEventGroup( this.MeasureParams["ОбщиеНС"], new EquipEventGroup( "ОбщиеНС", BitNumberStyleEnum.BitNumber ) );
			// Every status word gets an event group with the same name, numbered by bit number.
			// OnGetEquipEvents matches on these names, so the text must agree.
			this.DefineEquipEventGroup( this.MeasureParams["Отказы"], new EquipEventGroup( "Отказы", BitNumberStyleEnum.BitNumber ) );
			// The four channel groups are listed one by one. The names must equal those produced
			// in the channel loop, or the dictionary lookup throws.
			this.DefineEquipEventGroup( this.MeasureParams["НС" + 1], new EquipEventGroup( "НС" + 1, BitNumberStyleEnum.BitNumber ) );
			this.DefineEquipEventGroup( this.MeasureParams["НС" + 2], new EquipEventGroup( "НС" + 2, BitNumberStyleEnum.BitNumber ) );
			this.DefineEquipEventGroup( this.MeasureParams["НС" + 3], new EquipEventGroup( "НС" + 3, BitNumberStyleEnum.BitNumber ) );
			this.DefineEquipEventGroup( this.MeasureParams["НС" + 4], new EquipEventGroup( "НС" + 4, BitNumberStyleEnum.BitNumber ) );
			
			//Определения архивов.
			this.DefineTable( new TableInfo( 145026, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 60, 64 ) );
			// The day and month tables are passed the hourly table 145026 as a second argument.
			// All three share one record layout in OnDefineTable. The numbers work out to 24 * 60
			// = 1440 for hours, 60 for days and 48 for months, with 64 as the last argument for
			// each.
			this.DefineTable( new TableInfo( 145027, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 64 ), this.Tables[145026] );
			this.DefineTable( new TableInfo( 145028, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 64 ), this.Tables[145026] );
			// The interval archive is given ArchiveTimeSpan.Empty here. Its real step comes from
			// OnGetTableSpan, based on the UnitCode1 setting. 12 * 60 * 20 evaluates to 14400, and
			// the last argument is 48.
			this.DefineTable( new TableInfo( 145029, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 12 * 60 * 20, 48 ) );

			// The index-keyed tables 145030 to 145033 form one family tied to 145030 and share a
			// layout in OnDefineTable.
			this.DefineTable( new TableInfo( 145030, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );
			this.DefineTable( new TableInfo( 145031, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ), this.Tables[145030] );
			this.DefineTable( new TableInfo( 145032, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ), this.Tables[145030] );
			this.DefineTable( new TableInfo( 145033, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ), this.Tables[145030] );
			// Tables 145034 to 145037 are tied to 145034. In OnDefineTable they share one layout
			// with 145038 and 145039, which are defined without a second argument.
			this.DefineTable( new TableInfo( 145034, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );
			this.DefineTable( new TableInfo( 145035, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ), this.Tables[145034] );
			this.DefineTable( new TableInfo( 145036, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ), this.Tables[145034] );
			this.DefineTable( new TableInfo( 145037, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ), this.Tables[145034] );
			this.DefineTable( new TableInfo( 145038, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );
			this.DefineTable( new TableInfo( 145039, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );
			// Tables 145040 and 145041 stand alone, each with its own layout.
			this.DefineTable( new TableInfo( 145040, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );
			this.DefineTable( new TableInfo( 145041, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0 ) );
		}

		/// <summary>
		/// Only one version group exists. Group 0 is returned only when the parsed parts are
		/// exactly 77, 0, 1, 0. A null parse result or any other combination gives -1, which
		/// OnCheckEquipSettings treats as an unknown version.
		/// </summary>
		protected override int OnGetVersionGroup( string version )
		{
			var verParts = EquipTypeInfo.GetVersionParts( version, 2, 4 );
			if( verParts != null && verParts[0] == 77 && verParts[1] == 0 && verParts[2] == 1 && verParts[3] == 0 )
				return 0; // "77.00.01.00"

			return -1;
		}

		/// <summary>
		/// Problems are collected as bit flags into one result rather than stopping at the first
		/// one. A device with no recognised version and a missing UnitCode3 returns NoVersion |
		/// NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings( EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason )
		{
			EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;

			// This calls the same version rule the framework uses, so the two stay consistent.
			if( this.OnGetVersionGroup( equipSettings.Version ) == -1 )
				ret |= EquipSettingsCheckResultEnum.NoVersion;

			// The loop checks keys "UnitCode1" to "UnitCode4". Several missing keys still set only
			// the single NoSettings flag.
			for( int i = 1; i <= 4; i++ )
				if( equipSettings["UnitCode" + i.ToString()] == null )
					ret |= EquipSettingsCheckResultEnum.NoSettings;

			// A missing extended version is reported with the same NoVersion flag as an
			// unrecognised main version, so the two cases cannot be told apart from the result.
			if( equipSettings["ExtendedVersion"] == null )
				ret |= EquipSettingsCheckResultEnum.NoVersion;

			return ret;
		}

		/// <summary>
		/// Each response is parsed and routed by its parameter id to the key used elsewhere in this
		/// class. Ids not listed in the switch are ignored silently. Only the first parsed value of
		/// each response is kept.
		/// </summary>
		protected override void OnProcessEquipSettingResponses( EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses )
		{
			foreach( RequestDef rd in responses )
			{
				// Parsing happens before the switch, so every response is parsed, even those with
				// ids that are then ignored.
				ResponseData rdt = ResponseData.Parse( rd );
				switch( rd.ParamId )
				{
					case 145024: //Версия прибора.
						esProcessInfo.EquipSettingsInfo["Version"] = rdt.Values[0];
						break;
					case 144305: //Заводской номер прибора.
						// The serial number goes into TempData, not into the settings keys that
						// OnCheckEquipSettings inspects.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdt.Values[0];
						break;
					case 144266: //Период интервального архива.
						// This is the period code string that OnGetTableSpan later switches on.
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = rdt.Values[0];
						break;
					case 145025: //Дополнительная версия прибора. 
						// The raw value is transformed before storage, unlike every other case,
						// which stores Values[0] unchanged.
						esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion( rdt.Values[0] );
						break;
					case 144678: //Количество каналов.
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = rdt.Values[0];
						break;
					case 144679: //Конфигурация прибора. Тип.
						esProcessInfo.EquipSettingsInfo["UnitCode3"] = rdt.Values[0];
						break;
					case 144681: //Конфигурация прибора. Конф.
						esProcessInfo.EquipSettingsInfo["UnitCode4"] = rdt.Values[0];
						break;
					case 144715: //Контрольная сумма ПО. 
						esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rdt.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// The record layout is chosen by table parameter id. A table id not listed in the switch
		/// gets no fields at all. Each RealDeviceDataType gives the device type, its byte size and,
		/// where present, its byte offset inside the record.
		/// </summary>
		internal override void OnDefineTable( DefineTableEventArgs args )
		{
			int paramId = args.Table.ParamId;
			switch( paramId )
			{
				#region 145026, 145027, 145028
				case 145026:
				case 145027:
				case 145028:

					// Each record starts with a 4-byte unsigned time at offset 0, followed by the
					// general status word at 4 and the failures word at 6. Channel data starts at
					// byte 8.
					args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 0 ) ) ); //Доп. инфо: Одна секунда.
					// DefineEventPair ties the field to the event group registered in the
					// constructor under the same name.
					args.DefineEventPair( new TableFieldInfo( this.MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 4 ) ) );
					args.DefineEventPair( new TableFieldInfo( this.MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 6 ) ) );

					// Each channel occupies a 14-byte block: V+ (4), V- (4), TНС (4) and НС (2).
					// For channel 2 these sit at offsets 22, 26, 30 and 34. Channel 4's status
					// word ends at byte 3 * 14 + 20 + 2 = 64, the same number passed as the last
					// TableInfo argument for these tables.
					for( int i = 1; i <= 4; i++ )
					{
						//Из описания Л.2.2.4-1
						args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, (i - 1) * 14 + 8 ) ) ); //Доп. инфо: Одна тысячная. 
						args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, (i - 1) * 14 + 12 ) ) ); //Доп. инфо: Одна тысячная.
						// The idle time is read from the device as an unsigned integer. It is
						// given two data types, UInt32 and Double.
						args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["TНС" + i], "TНС" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, (i - 1) * 14 + 16 ) ) );
						args.DefineEventPair( new TableFieldInfo( this.MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, (i - 1) * 14 + 20 ) ) );
					}
					break;
				#endregion

				#region 145029
				case 145029:

					// The interval record has the same header as the hourly record, but its
					// channel blocks carry no idle time.
					args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 0 ) ) ); //Доп. инфо: Одна секунда. 
					args.DefineEventPair( new TableFieldInfo( this.MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 4 ) ) );
					args.DefineEventPair( new TableFieldInfo( this.MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 6 ) ) );

					// Each channel block here is 10 bytes: V+ (4), V- (4) and НС (2). For channel
					// 3 these sit at offsets 28, 32 and 36. Channel 4 ends at 3 * 10 + 16 + 2 =
					// 48, matching the last TableInfo argument for table 145029.
					for( int i = 1; i <= 4; i++ )
					{
						//Из описания Л.2.2.4-1
						args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, (i - 1) * 10 + 8 ) ) ); //Доп. инфо: Одна тысячная. 
						args.DefineMakeTotal( new TableFieldInfo( this.MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, (i - 1) * 10 + 12 ) ) ); //Доп. инфо: Одна тысячная. 
						args.DefineEventPair( new TableFieldInfo( this.MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, (i - 1) * 10 + 16 ) ) );
					}
					break;
				#endregion


				#region 145030, 145031, 145032, 145033
				// The four dosing tables share one 22-byte record layout: start and end times,
				// duration, set and measured dose, and a 2-byte dose index at offset 20.
				case 145030:
				case 145031:
				case 145032:
				case 145033:
					//Дозирование.
					args.Fields.Add( new TableFieldInfo( "Index", new TableFieldDataType( typeof( int ) ) ) );
					args.Fields.Add( new TableFieldInfo( "TстартаДоз", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 0 ) ) ); //Доп. инфо: Одна секунда. 
					args.Fields.Add( new TableFieldInfo( "TокончДоз", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 4 ) ) ); //Доп. инфо: Одна секунда. 
					args.Fields.Add( new TableFieldInfo( "Tд", MeasureUnitTypeEnum.Millisecond, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType( typeof( uint ), 4, 8 ) ) );
					args.Fields.Add( new TableFieldInfo( "ЗаданДоза", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, 12 ) ) );
					args.Fields.Add( new TableFieldInfo( "ИзмерДоза", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType( typeof( float ), 4, 16 ) ) );
					args.Fields.Add( new TableFieldInfo( "ИндексДоз", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 20 ) ) );
					break;
				#endregion

				#region 145034, 145035, 145036, 145037, 145038, 145039
				// Six tables share a 12-byte layout of two times followed by two 2-byte codes at
				// offsets 8 and 10.
				case 145034:
				case 145035:
				case 145036:
				case 145037:
				case 145038:
				case 145039:
					args.Fields.Add( new TableFieldInfo( "Index", new TableFieldDataType( typeof( int ) ) ) );
					args.Fields.Add( new TableFieldInfo( "TснятияНС", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 0 ) ) ); //Доп. инфо: Одна секунда.
					args.Fields.Add( new TableFieldInfo( "TначалаНС", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 4 ) ) ); //Доп. инфо: Одна секунда.
					// This field is named "типНС", and OnGetEquipEvents has a branch that names
					// bits for a group with this name.
					args.Fields.Add( new TableFieldInfo( "типНС", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 8 ) ) );
					args.Fields.Add( new TableFieldInfo( "номерНС", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 10 ) ) );
					break;
				#endregion

				#region 145040
				// The record holds a time at offset 0 and a 2-byte mode code at offset 4.
				// OnGetEquipEvents has a branch for a group named "режим".
				case 145040:
					//Режимы работы.
					args.Fields.Add( new TableFieldInfo( "Index", new TableFieldDataType( typeof( int ) ) ) );
					args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 0 ) ) ); //Доп. инфо: Одна секунда.
					args.Fields.Add( new TableFieldInfo( "режим", TableFieldDataType.UInt16, new RealDeviceDataType( typeof( ushort ), 2, 4 ) ) );
					break;
				#endregion

				#region 145041
				case 145041:
					//Записи о перепрограммировании конфигурации.
					args.Fields.Add( new TableFieldInfo( "Index", new TableFieldDataType( typeof( int ) ) ) );
					args.Fields.Add( new TableFieldInfo( "Time", new TableFieldDataType( typeof( DateTime ) ), new RealDeviceDataType( typeof( uint ), 4, 0 ) ) ); //Доп. инфо: Одна секунда.
					// The four string fields are each given a size of 80 and no offset, unlike the
					// fixed-offset fields above.
					args.Fields.Add( new TableFieldInfo( "НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType( typeof( string ) ), TableFieldDataType.None, new RealDeviceDataType( typeof( string ), 80 ) ) );
					args.Fields.Add( new TableFieldInfo( "НомерКан", MeasureUnitTypeEnum.None, new TableFieldDataType( typeof( string ) ), TableFieldDataType.None, new RealDeviceDataType( typeof( string ), 80 ) ) );
					args.Fields.Add( new TableFieldInfo( "ЗначДо", MeasureUnitTypeEnum.None, new TableFieldDataType( typeof( string ) ), TableFieldDataType.None, new RealDeviceDataType( typeof( string ), 80 ) ) );
					args.Fields.Add( new TableFieldInfo( "ЗначПосл", MeasureUnitTypeEnum.None, new TableFieldDataType( typeof( string ) ), TableFieldDataType.None, new RealDeviceDataType( typeof( string ), 80 ) ) );
					break;
				#endregion

			}
		}

		/// <summary>
		/// The framework calls this once per event group, and the branch is chosen by the group's
		/// name. Branches are independent if statements, so a name matching none of them defines no
		/// events.
		/// </summary>
		internal override void OnGetEquipEvents( DefineEquipEventGroupEventArgs args )
		{
			if( args.EquipEventGroup.Name == "ОбщиеНС" )
			{
				//Дискретные выходы 1-2.
				for( int sp = 0; sp <= 1; sp++ )
				{
					args.DefineEquipEvent( sp * 4 + 0, string.Format( "Ошибка на дискретном выходе {0}: превышение максимальной частоты", sp + 1 ) );
					args.DefineEquipEvent( sp * 4 + 1, string.Format( "Ошибка на дискретном выходе {0}: превышение максимального количества импульсов", sp + 1 ) );
					args.DefineEquipEvent( sp * 4 + 2, string.Format( "Ошибка на дискретном выходе {0}: принижение нижнего порога", sp + 1 ) );
					args.DefineEquipEvent( sp * 4 + 3, string.Format( "Ошибка на дискретном выходе {0}: превышение верхнего порога", sp + 1 ) );
				}
				args.DefineEquipEvent( 8, "Ошибка на токовом выходе: принижение нижнего порога" );
				args.DefineEquipEvent( 9, "Ошибка на токовом выходе: превышение верхнего порога" );
			}

			if( args.EquipEventGroup.Name == "Отказы" )
			{
				args.DefineEquipEvent( 0, "Сбой связи с первичником" );
				args.DefineEquipEvent( 1, "Сбой часов" );
				args.DefineEquipEvent( 2, "Сбой fram" );
				args.DefineEquipEvent( 3, "Сбой flash" );
			}

			//Группа 'НС'.
			if( args.EquipEventGroup.Name.StartsWith( "НС" ) )
			{
				// Removing the first two characters leaves the channel number, so "НС3" selects
				// channel 3. int.Parse throws on a non-numeric remainder, and First throws if no
				// channel has that number.
				MeasureChannel mchYinA = MeasureChannels.First( it => it.Number == int.Parse( args.EquipEventGroup.Name.Remove( 0, 2 ) ) );

				// Bits 0 to 3 are mapped to a sensor failure on the selected channel, so the
				// framework can treat them as common failure events. Operator-error bits 4 to 7
				// get text only.
				args.DefineEquipEvent( 0, "Нет УЗС в канале (в лучевом режиме - в луче 1)" ).DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mchYinA );
				args.DefineEquipEvent( 1, "Нет УЗС во 2 луче" ).DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mchYinA );
				args.DefineEquipEvent( 2, "Нет УЗС в 3 луче" ).DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mchYinA );
				args.DefineEquipEvent( 3, "Нет УЗС в 4 луче" ).DefineMeaning( CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mchYinA );
				args.DefineEquipEvent( 4, "Ошибка оператора (некорректная скорость УЗС) в канале (в лучевом режиме - в луче 1)" );
				args.DefineEquipEvent( 5, "Ошибка оператора (некорректная скорость УЗС) в луче 2" );
				args.DefineEquipEvent( 6, "Ошибка оператора (некорректная скорость УЗС) в луче 3" );
				args.DefineEquipEvent( 7, "Ошибка оператора (некорректная скорость УЗС) в луче 4" );
				// Bits 8 to 10 are mapped to out-of-range and set-point events for this channel.
				// Bit 11 has text only.
				args.DefineEquipEvent( 8, "Превышение максимального расхода" ).DefineMeaning( CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mchYinA );
				args.DefineEquipEvent( 9, "Превышение верхней уставки" ).DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, mchYinA );
				args.DefineEquipEvent( 10, "Принижение нижней уставки" ).DefineMeaning( CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, mchYinA );
				args.DefineEquipEvent( 11, "Кратковременная потеря УЗС" );
				// Bit 12 is mapped to a power-loss event for the device as a whole, so no channel
				// is passed.
				args.DefineEquipEvent( 12, "Отсутствие питания" ).DefineMeaning( CommonEventTypeEnum.ExternalPowerLack_Equip );
			}

			//Группа 'типНС'.
			if( args.EquipEventGroup.Name == "типНС" )
			{
				args.DefineEquipEvent( 0, "Нештатная ситуация дискретных выходов" );
				args.DefineEquipEvent( 1, "Отказ" );
				args.DefineEquipEvent( 2, "Нештатная ситуация" );
				args.DefineEquipEvent( 3, "Пропажа питания" );
			}

			//Группа 'режим'.
			if( args.EquipEventGroup.Name == "режим" )
			{
				args.DefineEquipEvent( 0, "Работа" );
				args.DefineEquipEvent( 1, "Сервис" );
				args.DefineEquipEvent( 2, "Настройка" );
			}

		}

		/// <summary>
		/// A step is returned only for the interval archive 145029, chosen by the stored UnitCode1
		/// code. A null argument, another table, a missing code or an unlisted code all fall
		/// through to ArchiveTimeSpan.Empty.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan( EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo )
		{
			if( equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 145029 /*"Интервальные архивы"*/ )
				switch( equipSettingsInfo["UnitCode1"] )
				{
					// The cases mirror the captions defined for UnitCode1 in the constructor. The
					// arguments read as hours, minutes and seconds, so code "7" returns 5 minutes
					// and code "13" returns 1 hour.
					case "0": return ArchiveTimeSpan.FromTimes( 0, 0, 5 );
					case "1": return ArchiveTimeSpan.FromTimes( 0, 0, 10 );
					case "2": return ArchiveTimeSpan.FromTimes( 0, 0, 15 );
					case "3": return ArchiveTimeSpan.FromTimes( 0, 0, 20 );
					case "4": return ArchiveTimeSpan.FromTimes( 0, 0, 30 );
					case "5": return ArchiveTimeSpan.FromTimes( 0, 1, 0 );
					case "6": return ArchiveTimeSpan.FromTimes( 0, 2, 0 );
					case "7": return ArchiveTimeSpan.FromTimes( 0, 5, 0 );
					case "8": return ArchiveTimeSpan.FromTimes( 0, 6, 0 );
					case "9": return ArchiveTimeSpan.FromTimes( 0, 10, 0 );
					case "10": return ArchiveTimeSpan.FromTimes( 0, 15, 0 );
					case "11": return ArchiveTimeSpan.FromTimes( 0, 20, 0 );
					case "12": return ArchiveTimeSpan.FromTimes( 0, 30, 0 );
					case "13": return ArchiveTimeSpan.FromTimes( 1, 0, 0 );
					case "14": return ArchiveTimeSpan.FromTimes( 2, 0, 0 );
					case "15": return ArchiveTimeSpan.FromTimes( 3, 0, 0 );
					case "16": return ArchiveTimeSpan.FromTimes( 4, 0, 0 );
					case "17": return ArchiveTimeSpan.FromTimes( 6, 0, 0 );
					case "18": return ArchiveTimeSpan.FromTimes( 8, 0, 0 );
					case "19": return ArchiveTimeSpan.FromTimes( 12, 0, 0 );
					// Only code "20", whose caption is 24 hours, is built with FromDays instead of
					// FromTimes.
					case "20": return ArchiveTimeSpan.FromDays( 0, 0, 1 );
				}
			return ArchiveTimeSpan.Empty;
		}
	}
}
