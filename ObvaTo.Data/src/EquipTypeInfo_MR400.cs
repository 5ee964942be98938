/*
 * Describes a debug-state flow-meter type on the Bitbus base that declares one read-only string
 * setting under the key "GallezaModem" with parameter id 23155. CheckEquipSettings reports
 * NoSettings while that key is unset. OnProcessEquipSettingResponses fills the key from the
 * response carrying the same id, so the id must match in both places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_MR400 : EquipTypeInfoGallezaBitbus
	{
		internal EquipTypeInfo_MR400()
			: base(EquipTypeCodeEnum.MR400, ReprealCodeEnum.Any)
		{
			this.Capability = EquipTypeCapabilityEnum.Params;
			this.State = UsageStateEnum.Debug;
			this.Name = "МР400";
			this.DriverFileName = "ObvaTo.Drv.Galleza";
			this.Purpose = EquipTypePurposeEnum.FlowMeter;

			base.DefineSettings(new EquipSettingParam(23155, EquipSettingParamPurposeEnum.Equip, null, "GallezaModem", "0000<Пароль><Т><Ч><С><checksum><cr>", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
		}

		/// <summary>
		/// The result is a flag set: Ok, with NoSettings OR-ed in when the key lookup gives null.
		/// checkReason does not affect the outcome.
		/// </summary>
		public override EquipSettingsCheckResultEnum CheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;

			if (equipSettings["GallezaModem"] == null)
				ret |= EquipSettingsCheckResultEnum.NoSettings;

			return ret;
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (RequestDef r in responses)
			{
				ResponseData data = ResponseData.Parse(r);

				// Responses with any other id are skipped, and only the first parsed value is
				// stored.
				switch (r.ParamId)
				{
					case 23155:
						esProcessInfo.EquipSettingsInfo["GallezaModem"] = data.Values[0];
						break;
				}
			}
		}
	}
}
