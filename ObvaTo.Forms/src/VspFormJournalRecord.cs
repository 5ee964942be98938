/*
 * Provides dialogs that edit one period record of a metering point's journal, and dialogs that
 * apply one change to such journals across several points. The abstract base builds the start and
 * end date fields, treats an empty end as an open period, and checks a period against sibling
 * records. The single-record forms take the record wrapper and its sibling list from
 * Params.Objects, write the edits back into that same wrapper on OK, and return it. The group
 * forms start from values common to the selected points and return a new options object. They
 * check only the period order, not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Forms.GroupOperations.Managers;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Запись журнала точки учета (период с датой окончания или без нее) и ее общие поля.
	/// </summary>
	public abstract class VspFormJournalRecordBase : VspFormDialog
	{
		/// <summary>
		/// DateEnd accepts null input, which stands for a period with no end.
		/// </summary>
		protected readonly DateEdit DateStart, DateEnd;

		protected VspFormJournalRecordBase(string text)
		{
			Text = text;
			DateStart = AddField("Начало периода:", new DateEdit());
			DateEnd = AddField("Окончание периода:", new DateEdit());
			DateEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			foreach (var edit in new[] { DateStart, DateEnd })
			{
				VspFormCommonHelper.SetArchiveTimeStampLimits(edit.Properties);
				VspFormCommonHelper.SetDateTimeFormat(edit.Properties, DateTimeAccuracyLevelEnum.Minute);
			}
		}

		/// <summary>
		/// A cleared end field gives null rather than DateEdit's default DateTime, so an open
		/// period is never read as a real date.
		/// </summary>
		protected DateTime? PeriodEnd => DateEnd.EditValue == null ? (DateTime?)null : DateEnd.DateTime;

		protected void SetPeriod(DateTime? start, DateTime? end)
		{
			DateStart.EditValue = start;
			DateEnd.EditValue = end;
		}

		/// <summary>Проверка периода и пересечения с другими записями списка.</summary>
		protected bool ValidatePeriod(IEnumerable<ISimpleTimeInterval> others)
		{
			// An empty start is rejected, so later reads of DateStart.DateTime always use a date
			// the user set or that was loaded.
			if (DateStart.EditValue == null)
				return Warn(DateStart, "Не задано начало периода.");
			// Equal start and end is rejected too, so every stored period has positive length.
			if (PeriodEnd != null && PeriodEnd <= DateStart.DateTime)
				return Warn(DateEnd, "Окончание периода должно быть позже его начала.");
			// An open end is treated as DateTime.MaxValue, so an open period overlaps every later
			// one.
			var end = PeriodEnd ?? DateTime.MaxValue;
			// Periods count as half-open [start, end): two overlap when each starts before the
			// other ends. Example: a new 1 Mar–1 Apr against an existing record from 1 Apr with no
			// end: 1 Apr < 1 Apr is false, so touching periods pass. An existing record starting
			// 15 Mar with no end overlaps. Passing null skips the check.
			if (others != null && others.Any(it => it.PeriodStart < end && DateStart.DateTime < (it.PeriodEnd ?? DateTime.MaxValue)))
				return Warn(DateStart, "Период пересекается с другой записью журнала.");
			return true;
		}

		/// <summary>
		/// Items show GetDescription text but carry the enum value itself, so EditValue casts back
		/// to T. The order follows Enum.GetValues, which sorts by underlying value.
		/// </summary>
		protected static ImageComboBoxEdit CreateEnumCombo<T>() where T : Enum
		{
			var combo = new ImageComboBoxEdit();
			foreach (T value in Enum.GetValues(typeof(T)))
				combo.Properties.Items.Add(new ImageComboBoxItem(value.GetDescription(), value));
			return combo;
		}
	}

	/// <summary>Запись журнала отключений точки учета. Результат - обертка записи.</summary>
	public class VspFormMeasureSchemeOnOffRecord : VspFormJournalRecordBase
	{
		/// <summary>
		/// Either the wrapper passed by the caller, edited in place, or a new one built in
		/// OnLoadData.
		/// </summary>
		private WrapMeasureSchemeOnOffRecord record;
		/// <summary>
		/// Sibling records used only for the overlap check. When no list is passed, OK skips that
		/// check.
		/// </summary>
		private List<WrapMeasureSchemeOnOffRecord> records;
		private readonly ImageComboBoxEdit comboType, comboKind;

		public VspFormMeasureSchemeOnOffRecord() : base("Запись журнала отключений")
		{
			comboType = AddField("Тип отключения:", CreateEnumCombo<OnOffTypeEnum>());
			comboKind = AddField("Вид отключения:", CreateEnumCombo<OnOffKindEnum>());
		}

		protected override void OnLoadData()
		{
			records = Params.Objects.OfType<List<WrapMeasureSchemeOnOffRecord>>().FirstOrDefault();
			// For the New reason any passed wrapper is ignored, so a new record never overwrites
			// an existing one.
			record = Params.ReasonType == VspFormReasonTypeEnum.New ? null : Params.Objects.OfType<WrapMeasureSchemeOnOffRecord>().FirstOrDefault();
			if (record == null)
			{
				// A new record starts now and has no end.
				record = new WrapMeasureSchemeOnOffRecord(null) { PeriodStart = DateTime.Now };
			}
			SetPeriod(record.PeriodStart, record.PeriodEnd);
			comboType.EditValue = record.OnOffType;
			comboKind.EditValue = record.OnOffKind;
		}

		protected override bool OnOk()
		{
			// Removed records and the record itself (compared by reference) are left out, so an
			// edited record does not clash with its own old period.
			if (!ValidatePeriod(records?.Where(it => !it.IsRemoved && it != record)))
				return false;
			// The caller's wrapper is changed directly, so the entry in its list already holds the
			// new values when the dialog returns.
			record.PeriodStart = DateStart.DateTime;
			record.PeriodEnd = PeriodEnd;
			record.OnOffType = (OnOffTypeEnum)comboType.EditValue;
			record.OnOffKind = (OnOffKindEnum)comboKind.EditValue;
			Params.Result = record;
			return true;
		}
	}

	/// <summary>Запись журнала отсутствия коммерческого допуска точки учета. Результат - обертка записи.</summary>
	public class VspFormMeasureSchemeCommercialApprovalAbsenceRecord : VspFormJournalRecordBase
	{
		private WrapMeasureSchemeCommercialApprovalAbsenceRecord record;
		private List<WrapMeasureSchemeCommercialApprovalAbsenceRecord> records;

		public VspFormMeasureSchemeCommercialApprovalAbsenceRecord() : base("Запись журнала отсутствия коммерческого допуска")
		{
		}

		protected override void OnLoadData()
		{
			records = Params.Objects.OfType<List<WrapMeasureSchemeCommercialApprovalAbsenceRecord>>().FirstOrDefault();
			// Same selection as the on/off form: for New, any passed wrapper is ignored.
			record = Params.ReasonType == VspFormReasonTypeEnum.New ? null : Params.Objects.OfType<WrapMeasureSchemeCommercialApprovalAbsenceRecord>().FirstOrDefault();
			if (record == null)
			{
				record = new WrapMeasureSchemeCommercialApprovalAbsenceRecord(null) { PeriodStart = DateTime.Now };
			}
			SetPeriod(record.PeriodStart, record.PeriodEnd);
		}

		protected override bool OnOk()
		{
			if (!ValidatePeriod(records?.Where(it => !it.IsRemoved && it != record)))
				return false;
			record.PeriodStart = DateStart.DateTime;
			record.PeriodEnd = PeriodEnd;
			Params.Result = record;
			return true;
		}
	}

	/// <summary>
	/// Групповая правка журнала отключений выбранных точек: действие и значения записи
	/// (заполнены общими значениями точек). Результат - OnOffRecordGroupUpdateOptions.
	/// </summary>
	public class MeasureSchemeGroupOnOffRecordForm : VspFormJournalRecordBase
	{
		private readonly ImageComboBoxEdit comboOperation, comboType, comboKind;

		public MeasureSchemeGroupOnOffRecordForm() : base("Журнал отключений")
		{
			comboOperation = AddField("Действие:", CreateEnumCombo<JournalRecordGroupOperationEnum>());
			// The first enum value is removed from the choices. SelectedIndex 0 then picks the
			// value that came second in the enum, so the combo never starts empty.
			comboOperation.Properties.Items.RemoveAt(0);
			comboOperation.SelectedIndex = 0;
			comboType = AddField("Тип отключения:", CreateEnumCombo<OnOffTypeEnum>());
			comboKind = AddField("Вид отключения:", CreateEnumCombo<OnOffKindEnum>());
		}

		protected override void OnLoadData()
		{
			var common = Params.Objects.OfType<OnOffRecordCommonValues>().FirstOrDefault();
			// A field is used only when the common value yields one through TryGetValue. Otherwise
			// the start is now and the end is left open.
			SetPeriod(common != null && common.PeriodStart.TryGetValue(out var start) ? start : DateTime.Now,
				common != null && common.PeriodEnd.TryGetValue(out var end) ? end : null);
			// When no common value exists, the combo falls back to the None member so the cast in
			// OnOk has a value.
			comboType.EditValue = common != null && common.OnOffType.TryGetValue(out var type) ? type : OnOffTypeEnum.None;
			comboKind.EditValue = common != null && common.OnOffKind.TryGetValue(out var kind) ? kind : OnOffKindEnum.None;
		}

		protected override bool OnOk()
		{
			// Null skips the overlap check. Only start presence and start-before-end are enforced.
			if (!ValidatePeriod(null))
				return false;
			Params.Result = new OnOffRecordGroupUpdateOptions
			{
				Operation = (JournalRecordGroupOperationEnum)comboOperation.EditValue,
				PeriodStart = DateStart.DateTime,
				PeriodEnd = PeriodEnd,
				OnOffType = (OnOffTypeEnum)comboType.EditValue,
				OnOffKind = (OnOffKindEnum)comboKind.EditValue
			};
			return true;
		}
	}

	/// <summary>
	/// Групповая правка журнала отсутствия коммерческого допуска выбранных точек.
	/// Результат - CAARecordGroupUpdateOptions.
	/// </summary>
	public class MeasureSchemeGroupCAARecordForm : VspFormJournalRecordBase
	{
		private readonly ImageComboBoxEdit comboOperation;

		public MeasureSchemeGroupCAARecordForm() : base("Журнал отсутствия коммерческого допуска")
		{
			comboOperation = AddField("Действие:", CreateEnumCombo<JournalRecordGroupOperationEnum>());
			comboOperation.Properties.Items.RemoveAt(0);
			comboOperation.SelectedIndex = 0;
		}

		protected override void OnLoadData()
		{
			// The period is filled the same way as in the on/off group form: the common value when
			// present, otherwise now and an open end.
			var common = Params.Objects.OfType<CAARecordCommonValues>().FirstOrDefault();
			SetPeriod(common != null && common.PeriodStart.TryGetValue(out var start) ? start : DateTime.Now,
				common != null && common.PeriodEnd.TryGetValue(out var end) ? end : null);
		}

		protected override bool OnOk()
		{
			if (!ValidatePeriod(null))
				return false;
			Params.Result = new CAARecordGroupUpdateOptions
			{
				Operation = (JournalRecordGroupOperationEnum)comboOperation.EditValue,
				PeriodStart = DateStart.DateTime,
				PeriodEnd = PeriodEnd
			};
			return true;
		}
	}
}
