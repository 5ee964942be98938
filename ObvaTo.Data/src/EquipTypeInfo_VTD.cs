/*
 * Describes a family of equipment types so the rest of the program knows which connections,
 * protocol, capabilities and settings each type supports. EquipTypeInfoVtd holds the shared setup
 * for the sealed G, L, V and U subtypes, and each of these four adds the Params and Archives
 * capabilities. EquipTypeInfo_VTD derives directly from EquipTypeInfo and is configured on its
 * own. The V subtype also defines three string settings and a time measure, copies device
 * responses into the settings info by parameter id, and reports missing values when the settings
 * are checked.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>ВТД</summary>
	public class EquipTypeInfoVtd : EquipTypeInfo
	{
		/// <summary>
		/// Only subclasses can call this constructor, so all four sealed subtypes share category
		/// Vtd_ex, bus address 0, protocol 0 and the twenty connection groups below, each allowed
		/// for ConnectionTypeCaseEnum.All.
		/// </summary>
		protected EquipTypeInfoVtd(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Vtd_ex)
		{
			DefaultBusAddress = 0;
			SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);
			DefineProtocol(0, "ВТД");
		}
	}

	/// <summary>ВТД</summary>
	public sealed class EquipTypeInfo_VTD : EquipTypeInfo
	{
		/// <summary>
		/// This type uses the Custom category and does not inherit the shared group list or
		/// protocol definition. It lists the RS232, RS485 and RS-Ethernet COM port connection types
		/// one by one instead of taking the whole ComPort group, and adds four other groups.
		/// </summary>
		internal EquipTypeInfo_VTD(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Custom)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

			SetConnectionType(ConnectionTypeEnum.ComPort_RS232, ConnectionTypeCaseEnum.All);
			SetConnectionType(ConnectionTypeEnum.ComPort_RS485, ConnectionTypeCaseEnum.All);
			SetConnectionType(ConnectionTypeEnum.ComPort_RSEthernet, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
		}
	}
	/// <summary>ВТД-Г</summary>
	public sealed class EquipTypeInfo_VTD_G : EquipTypeInfoVtd
	{
		internal EquipTypeInfo_VTD_G(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
		}
	}
	/// <summary>ВТД-Л</summary>
	public sealed class EquipTypeInfo_VTD_L : EquipTypeInfoVtd
	{
		internal EquipTypeInfo_VTD_L(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
		}
	}
	/// <summary>ВТД-В</summary>
	public sealed class EquipTypeInfo_VTD_V : EquipTypeInfoVtd
	{
		internal EquipTypeInfo_VTD_V(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			
			// Settings are registered before the measure parameter. Ids 305000 to 305003 are the
			// values that OnProcessEquipSettingResponses later matches against each response's
			// ParamId.
			DefineSettings();
			DefaultBusAddress = 0;
			DefineMeasureParam(new MeasureParam("Time", 305003, CommonParamEnum.DateTime));
		}

		void DefineSettings()
		{
			// Version is marked read-only, so it is filled from the device response rather than
			// entered by the user.
			DefineSettings(new EquipSettingParam(305000, EquipSettingParamPurposeEnum.All, null, "Version", "Исполнение прибора", EquipSettingParamValueTypeEnum.String))
				.ReadOnly = true;
			DefineSettings(new EquipSettingParam(305002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора",
				EquipSettingParamValueTypeEnum.String));
			DefineSettings(new EquipSettingParam(305001, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения",
				EquipSettingParamValueTypeEnum.String));
		}

		/// <summary>
		/// Each response is parsed on its own and only its first value is kept. A response whose
		/// ParamId is not one of the three setting ids is skipped.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (RequestDef r in responses)
			{
				ResponseData rd = ResponseData.Parse(r);
				switch (r.ParamId)
				{
						case 305000:
							esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
							break;
						case 305002:
							// The serial number goes into TempData rather than the settings
							// dictionary, so OnCheckEquipSettings does not see it.
							esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
							break;
						case 305001:
							esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = rd.Values[0];
							break;
				}
			}
		}

		/// <summary>
		/// Missing fields add flags onto Ok. For example, if Version is blank and SoftwareVersion
		/// is set, the result is Ok | NoVersion. If both are blank, it also includes NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var resultValue = EquipSettingsCheckResultEnum.Ok;
			if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]))
			{
				resultValue |= EquipSettingsCheckResultEnum.NoVersion;
			}
			// A blank software version is reported as NoSettings, not as a version problem.
			if (StringHelper.IsNullOrWhiteSpace(equipSettings["SoftwareVersion"]))
			{
				resultValue |= EquipSettingsCheckResultEnum.NoSettings;
			}
			return resultValue;
		}
	}
	
	/// <summary>ВТД-У</summary>
	public sealed class EquipTypeInfo_VTD_U : EquipTypeInfoVtd
	{
		internal EquipTypeInfo_VTD_U(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
		}
	}
}
