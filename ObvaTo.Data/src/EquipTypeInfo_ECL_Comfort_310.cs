/*
 * Describes a parameter-only device type reached over Modbus TCP (protocol 0) or Modbus RTU
 * (protocol 1), with bus address 1 by default. The constructor registers identification settings
 * and a date-time measure param under numeric ids. It then adds one channel group with no
 * channels. Setting responses are parsed and copied by param id into the settings info.
 * OnCheckEquipSettings later reads those stored values, so it can only pass after the responses
 * have filled the software version, hardware version and application type.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_ECL_Comfort_310 : EquipTypeInfoGallezaModbus {
		internal EquipTypeInfo_ECL_Comfort_310(EquipTypeInfoSettings settings) : base(settings) {

			base.Capability = EquipTypeCapabilityEnum.Params;
			base.DefaultBusAddress = 1;

			this.DefineProtocol(0, "Modbus TCP");
			this.DefineProtocol(1, "Modbus RTU");

			this.DefineSettings(new EquipSettingParam(213004, EquipSettingParamPurposeEnum.All, null, "Version", "Код контроллера ECL", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			this.DefineSettings(new EquipSettingParam(213000, EquipSettingParamPurposeEnum.All, null, "HardwareVersion", "Версия аппаратного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			this.DefineSettings(new EquipSettingParam(213001, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			// Unlike the other settings, the serial number is not marked read-only.
			this.DefineSettings(new EquipSettingParam(213002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			this.DefineSettings(new EquipSettingParam(213976, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип приложения")).ReadOnly = true;

			this.DefineMeasureParam(new MeasureParam("Time", 213975, new CommonParamEnum[] { CommonParamEnum.DateTime }));

			this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;
			var measureSystem = new MeasureSystem(1, "ИС");

			var measureChannelGroup = new MeasureChannelGroup();
			this.DefineMeasureChannelGroup(measureChannelGroup);
		}

		protected override int OnGetVersionGroup(string version) {
			// Null or whitespace maps to -1, which OnCheckEquipSettings turns into NoVersion; any
			// other string, whatever its content, falls into group 0.
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			return 0;
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
			foreach (var req in responses) {
				// Only the first parsed value of each response is kept.
				var rd = ResponseData.Parse(req);
				switch (req.ParamId) {
					case 213002:
						// The serial number goes to TempData rather than the indexed settings, so
						// the settings check never looks at it.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;
					case 213001:
						esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = rd.Values[0];
						break;
					case 213000:
						esProcessInfo.EquipSettingsInfo["HardwareVersion"] = rd.Values[0];
						break;
					case 213004:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 213976:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
						break;
					// Responses for 213003 are matched but stored nowhere, and ids not listed here
					// are skipped the same way.
					case 213003:
						break;
				}
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) {
			return equipSettingsInfo["SoftwareVersion"];
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			// The result is a set of flags: NoVersion and NoSettings are ORed onto Ok, so a device
			// with no version and blank settings reports both.
			var result = EquipSettingsCheckResultEnum.Ok;

			if (this.OnGetVersionGroup(equipSettings.Version) == -1) {
				result |= EquipSettingsCheckResultEnum.NoVersion;
			}

			if (StringHelper.IsNullOrWhiteSpace(equipSettings["SoftwareVersion"])
				|| StringHelper.IsNullOrWhiteSpace(equipSettings["HardwareVersion"])
				|| StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"])) { //нет настроек
				result |= EquipSettingsCheckResultEnum.NoSettings;
				return result;
			}

			return result;
		}
	}
}
