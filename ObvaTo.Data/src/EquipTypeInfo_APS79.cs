/*
 * Describes a device type that is read through the IEC 1107 optical port and supports parameter
 * and archive reading. It has one device setting, a read-only version string requested under
 * parameter id 75201. Response processing copies the first parsed value of that response into
 * "Version", and the settings check reports NoSettings until that value is present.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// АПС79
	/// </summary>
	public sealed class EquipTypeInfo_APS79 : EquipTypeInfoSpData3
	{
		#region Init

		internal EquipTypeInfo_APS79(EquipTypeInfoSettings settings)
			: base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			SetConnectionGroupType(ConnectionGroupTypeEnum.OptoPortIEC1107, ConnectionTypeCaseEnum.None);

			DefineSettings(new EquipSettingParam(75201, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
		}

		#endregion Init

		#region EquipSettings

		/// <summary>
		/// Вызывается для проверки настроек прибора
		/// </summary>
		/// <param name="equipSettings">Настройки прибора</param>
		/// <param name="checkReason">Причина вызова</param>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			// The check only tests for a null value, so any value stored by the response handler
			// counts as present.
			if (equipSettings["Version"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (var response in responses)
			{
				ResponseData r = ResponseData.Parse(response);
				// Responses with any other parameter id are parsed but ignored, so extra requests
				// in the list leave the settings unchanged.
				switch (response.ParamId)
				{
					case 75201:
						esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0]; break;
				}
			}
		}

		#endregion EquipSettings
	}
}
