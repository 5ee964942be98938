/*
 * A dialog for choosing a time range of a device-type archive parameter and, when that parameter
 * needs one, a channel number. OnLoadData reads the parameter, which must be present, an optional
 * earlier range and an optional channel from the passed objects. It sets the channel limits from
 * the device type and fills in the dates. OnOk checks the order of the dates and returns a
 * FormRangeResult.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Выбор диапазона времени архивного параметра (и, если параметр требует, номера канала).
	/// Результат - FormRangeResult; как VspFormRangeByIndex, но по времени.
	/// </summary>
	public class VspFormRangeByTime : VspFormDialog
	{
		private readonly DateEdit dateStart, dateEnd;
		private readonly SpinEdit spinChannelNumber;

		public VspFormRangeByTime()
		{
			Text = "Диапазон по времени";
			dateStart = AddField("Начало:", new DateEdit());
			dateEnd = AddField("Окончание:", new DateEdit());
			spinChannelNumber = AddField("Номер канала:", new SpinEdit());
			// Only whole channel numbers can be entered.
			spinChannelNumber.Properties.IsFloatValue = false;
			foreach (var edit in new[] { dateStart, dateEnd })
			{
				// Both date editors get the archive time-stamp limits and minute precision.
				VspFormCommonHelper.SetArchiveTimeStampLimits(edit.Properties);
				VspFormCommonHelper.SetDateTimeFormat(edit.Properties, DateTimeAccuracyLevelEnum.Minute);
			}
		}

		protected override void OnLoadData()
		{
			var param = Params.Objects.OfType<DbEquipTypeParam>().First();
			var range = Params.Objects.OfType<RangeDef>().FirstOrDefault();
			// Cast<int?> makes FirstOrDefault return null rather than 0 when no int was passed.
			var channelNumber = Params.Objects.OfType<int>().Cast<int?>().FirstOrDefault();
			var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)param.EquipTypeId.Code);
			if (EquipTypeInfo.IsNeedEnterChannel(param.ChannelNumber))
			{
				spinChannelNumber.Properties.MinValue = equipType.GetMinEnterChannel();
				spinChannelNumber.Properties.MaxValue = equipType.GetMaxEnterChannel();
				if (channelNumber != null)
					spinChannelNumber.Value = channelNumber.Value;
			}
			else
			{
				// A disabled channel editor makes the result's channel null.
				spinChannelNumber.Enabled = false;
			}
			// Без диапазона предлагаются последние сутки.
			dateStart.DateTime = range?.Start.GetTime() ?? DateTime.Today.AddDays(-1);
			dateEnd.DateTime = range?.End.GetTime() ?? DateTime.Today;
		}

		protected override bool OnOk()
		{
			// Equal start and end are accepted and give a single-instant range.
			if (dateStart.DateTime > dateEnd.DateTime)
				return Warn(dateStart, "Начало диапазона позже его окончания.");
			Params.Result = new FormRangeResult
			{
				Range = new RangeDef(dateStart.DateTime, dateEnd.DateTime),
				ChannelNumber = spinChannelNumber.Enabled ? (int)spinChannelNumber.Value : (int?)null
			};
			return true;
		}
	}
}
