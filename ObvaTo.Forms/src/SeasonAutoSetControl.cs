/*
 * Edits a SeasonAutoSet object through the form's editors. Value must be set first. LoadData then
 * copies the summer conditions, winter conditions and common settings into the editors, and
 * SaveData writes them back only after ValidateData passes. CheckedChanged is attached to every
 * checkbox; it enables or disables the dependent editors, but only while the IsDataLoaded flag is
 * true. LoadData clears that flag during loading and calls CheckedChanged once at the end. Months
 * and condition types are stored 1-based but shown through zero-based combo indexes, so each
 * direction shifts by one.
 */
using DevExpress.Utils;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services;

using static ObvaTo.VspGlobal;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Пользовательский элемент управления для задания условий авто-переключения сезонов.
	/// </summary>
	public partial class SeasonAutoSetControl : VspUserControl
	{
		/// <summary>
		/// LoadData and SaveData read this object and its SummerCondition and WinterCondition
		/// directly with no null checks, so all three must be set before either method is called.
		/// </summary>
		internal SeasonAutoSet Value { get; set; }

		public SeasonAutoSetControl()
		{
			InitializeComponent();
			// All four month combos get the same list in the same order. LoadData and SaveData
			// treat SelectedIndex + 1 as the month number, so this list must run in month order.
			new[] { comboSummerMonth1, comboSummerMonth2, comboWinterMonth1, comboWinterMonth2 }.ForEach(comboBox =>
			{
				// Each entry is lowercased with the CultureRu rules before it is added.
				comboBox.Properties.Items.AddRange(MonthsGenitive.Select(c => c.ToLower(CultureRu)).ToArray());
			});
			// Only these two values are offered. Each item shows the description text but carries
			// the enum value itself, so EditValue returns a PollDataTypeEnum that ValidateData
			// tests and SaveData casts.
			new[] { PollDataTypeEnum.Actual, PollDataTypeEnum.Archive }.ForEach(pollDataType =>
			{
				comboPollDataType.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(pollDataType.GetDescription(), pollDataType));
			});
		}

		/// <summary>Заполнение формы из объекта значения.</summary>
		public void LoadData()
		{
			// While the flag is false, the CheckedChanged handlers fired by the Checked
			// assignments below return at once. This keeps Enabled states from being recomputed
			// against half-loaded values.
			IsDataLoaded = false;

			/* *** Летний режим работы *** */
			checkSummerEnable.Checked = Value.SummerCondition.Enable;               // Вкл./Выкл.
			// The designer limits this editor to whole numbers from 0 to 10.
			spinSummerDays.Value = Value.SummerCondition.Days;                      // Порог кол-ва суток
			checkSummerUsePeriod.Checked = Value.SummerCondition.UsePeriod;         // Вкл./Выкл.
			spinSummerDay1.Value = Value.SummerCondition.Period.Start.Day;          // День1
			// A stored month of 1 to 12 becomes a combo index of 0 to 11; for example, Start.Month
			// 6 selects index 5.
			comboSummerMonth1.SelectedIndex = Value.SummerCondition.Period.Start.Month - 1; // Месяц1
			spinSummerDay2.Value = Value.SummerCondition.Period.End.Day;            // День2
			comboSummerMonth2.SelectedIndex = Value.SummerCondition.Period.End.Month - 1; // Месяц2
			checkSummerByT1.Checked = Value.SummerCondition.ByT1;					// Вкл./Выкл.
			spinSummerT1.Value = Value.SummerCondition.T1;							// Температура в подающем канале
			checkSummerByM1.Checked = Value.SummerCondition.ByM1;					// Вкл./Выкл.
			spinSummerM1.Value = Value.SummerCondition.M1;							// Массовый расход  в подающем канале
			// The enum value is shifted down by one into the two-item combo: value 1 selects index
			// 0 ("И") and value 2 selects index 1 ("Или").
			comboSummerConditionType.SelectedIndex = (int)Value.SummerCondition.ConditionType - 1; // Тип логического условия
			checkSummerByT2.Checked = Value.SummerCondition.ByT2;					// Вкл./Выкл.
			spinSummerT2.Value = Value.SummerCondition.T2;							// Температура в обратном канале
			checkSummerByM2.Checked = Value.SummerCondition.ByM2;					// Вкл./Выкл.
			spinSummerM2.Value = Value.SummerCondition.M2;							// Массовый расход в обратном канале

			/* *** Отопительный режим работы *** */
			checkWinterEnable.Checked = Value.WinterCondition.Enable;				// Вкл./Выкл.
			spinWinterDays.Value = Value.WinterCondition.Days;						// Порог кол-ва суток
			checkWinterUsePeriod.Checked = Value.WinterCondition.UsePeriod;			// Вкл./Выкл.
			spinWinterDay1.Value = Value.WinterCondition.Period.Start.Day;			// День1
			comboWinterMonth1.SelectedIndex = Value.WinterCondition.Period.Start.Month - 1;	// Месяц1
			spinWinterDay2.Value = Value.WinterCondition.Period.End.Day;			// День2
			comboWinterMonth2.SelectedIndex = Value.WinterCondition.Period.End.Month - 1;		// Месяц2
			checkWinterByT1.Checked = Value.WinterCondition.ByT1;					// Вкл./Выкл.
			spinWinterT1.Value = Value.WinterCondition.T1;							// Температура в подающем канале
			checkWinterByM1.Checked = Value.WinterCondition.ByM1;					// Вкл./Выкл.
			spinWinterM1.Value = Value.WinterCondition.M1;							// Массовый расход в подающем канале
			comboWinterConditionType.SelectedIndex = (int)Value.WinterCondition.ConditionType - 1; // Тип логического условия
			checkWinterByT2.Checked = Value.WinterCondition.ByT2;					// Вкл./Выкл.
			spinWinterT2.Value = Value.WinterCondition.T2;							// Температура в обратном канале
			checkWinterByM2.Checked = Value.WinterCondition.ByM2;					// Вкл./Выкл.
			spinWinterM2.Value = Value.WinterCondition.M2;							// Массовый расход в обратном канале

			/* *** Общее *** */
			checkUseSuggest.Checked = Value.UseSuggest;								// Вкл./Выкл.
			// Setting EditValue selects the item whose value equals the stored enum value, using
			// the items added in the constructor.
			comboPollDataType.EditValue = Value.PollDataType;						// Архивные/Актуальные

            IsDataLoaded = true;
			// Loading skipped every handler, so this single explicit call brings every Enabled
			// state in line with the loaded values once the flag is set.
			CheckedChanged(this, EventArgs.Empty);
		}

		/// <summary>Проверка данных.</summary>
		public ValidateDataResult ValidateData()
		{
			// The checks run in a fixed order and return at the first failure, so each call
			// reports one message. Some branches also move focus to the editor at fault.
			if (checkSummerEnable.Checked)
			{
				if (!checkSummerByT1.Checked && !checkSummerByM1.Checked && !checkSummerByT2.Checked && !checkSummerByM2.Checked)
				{
					return new ValidateDataResult("Требуется выбрать хотя бы одно условие для включения межотопительного режима работы.", MessageBoxIcon.Warning);
				}
				else if (comboSummerConditionType.SelectedIndex == -1)
				{
					comboSummerConditionType.Focus();
					return new ValidateDataResult("Не задан логический оператор для включения межотопительного режима работы.", MessageBoxIcon.Warning);
				}
				else if (checkSummerUsePeriod.Checked)
				{
					// The period is checked only when it is in use. Both months must be selected,
					// and each day is checked against its 1-based month; for example, day 31 with
					// month index 1 passes 31 and 2 to PeriodDay.Validate.
					if (comboSummerMonth1.SelectedIndex == -1 || comboSummerMonth2.SelectedIndex == -1 || !PeriodDay.Validate((int)spinSummerDay1.Value, comboSummerMonth1.SelectedIndex + 1) || !PeriodDay.Validate((int)spinSummerDay2.Value, comboSummerMonth2.SelectedIndex + 1))
					{
						return new ValidateDataResult("Временной период для включения межотопительного режима работы задан неверно.", MessageBoxIcon.Warning);
					}
				}
			}
			// Applies the same three checks to the winter conditions, in the same order as the
			// summer block.
			if (checkWinterEnable.Checked)
			{
				if (!checkWinterByT1.Checked && !checkWinterByM1.Checked && !checkWinterByT2.Checked && !checkWinterByM2.Checked)
				{
					return new ValidateDataResult("Требуется выбрать хотя бы одно условие для включения отопительного режима работы.", MessageBoxIcon.Warning);
				}
				else if (comboWinterConditionType.SelectedIndex == -1)
				{
					comboWinterConditionType.Focus();
					return new ValidateDataResult("Не задан логический оператор для включения отопительного режима работы.", MessageBoxIcon.Warning);
				}
				else if (checkWinterUsePeriod.Checked)
				{
					if (comboWinterMonth1.SelectedIndex == -1 || comboWinterMonth2.SelectedIndex == -1 || !PeriodDay.Validate((int)spinWinterDay1.Value, comboWinterMonth1.SelectedIndex + 1) || !PeriodDay.Validate((int)spinWinterDay2.Value, comboWinterMonth2.SelectedIndex + 1))
					{
						return new ValidateDataResult("Временной период для включения отопительного режима работы задан неверно.", MessageBoxIcon.Warning);
					}
				}
			}

			/* *** Проверка на ошибочные переключения *** */
			if (checkSummerEnable.Checked && checkWinterEnable.Checked)
			{
				// The cross-season checks run only when both seasons are enabled. For each
				// criterion used in both seasons, the summer threshold must not exceed the winter
				// one: summer T1 of 60 against winter T1 of 50 fails, while equal values pass.
				if (checkSummerByT1.Checked && checkWinterByT1.Checked && spinSummerT1.Value > spinWinterT1.Value)
				{
					spinSummerT1.Focus();
					return new ValidateDataResult("Температура включения межотопительного режима не может быть больше температуры включения отопительного режима.", MessageBoxIcon.Warning);
				}
				if (checkSummerByT2.Checked && checkWinterByT2.Checked && spinSummerT2.Value > spinWinterT2.Value)
				{
					spinSummerT2.Focus();
					return new ValidateDataResult("Температура включения межотопительного режима не может быть больше температуры включения отопительного режима.", MessageBoxIcon.Warning);
				}
				if (checkSummerByM1.Checked && checkWinterByM1.Checked && spinSummerM1.Value > spinWinterM1.Value)
				{
					spinSummerM1.Focus();
					return new ValidateDataResult("Массовый расход включения межотопительного режима не может быть больше температуры включения отопительного режима.", MessageBoxIcon.Warning);
				}
				if (checkSummerByM2.Checked && checkWinterByM2.Checked && spinSummerM2.Value > spinWinterM2.Value)
				{
					spinSummerM2.Focus();
					return new ValidateDataResult("Массовый расход включения межотопительного режима не может быть больше температуры включения отопительного режима.", MessageBoxIcon.Warning);
				}
				// Reports a criterion that is used in one season but not the other, even when
				// every shared threshold is consistent. T1 and T2 are tested together, so a
				// mismatch in either one triggers this message.
				if ((checkSummerByT1.Checked != checkWinterByT1.Checked) || (checkSummerByT2.Checked != checkWinterByT2.Checked))
				{
					return new ValidateDataResult("Возможны некорректные переключения отопительного/межотопительного режима по критерию температур.", MessageBoxIcon.Warning);
				}
				// Does the same pairwise comparison for the M1 and M2 checkboxes.
				if ((checkSummerByM1.Checked != checkWinterByM1.Checked) || (checkSummerByM2.Checked != checkWinterByM2.Checked))
				{
					return new ValidateDataResult("Возможны некорректные переключения отопительного/межотопительного режима по критерию массовых расходов.", MessageBoxIcon.Warning);
				}
			}

			// The type pattern rejects both a null EditValue and any value that is not the enum.
			// This check is what lets the cast at the end of SaveData succeed.
			if (comboPollDataType.EditValue is not PollDataTypeEnum)
			{
				comboPollDataType.Focus();
				return new ValidateDataResult("Необходимо задать данные.", MessageBoxIcon.Warning);
			}

			// This is reached only after every check above has passed, or when neither season is
			// enabled and a data type is selected.
			return new ValidateDataResult(true);
		}

		/// <summary>Запись данных во временный объект значения конфигурации.</summary>
		public bool SaveData()
		{
			// Validation comes first, so Value stays untouched when any check fails. The message
			// from ValidateData is dropped here, so a caller that needs to show it must call
			// ValidateData itself.
			if (!ValidateData().IsValid) return false;

			/* *** Летний режим работы *** */
			Value.SummerCondition.Enable = checkSummerEnable.Checked;           // Вкл./Выкл.
			// The decimal is cast to int; the designer's integer mask keeps this editor at whole
			// numbers.
			Value.SummerCondition.Days = (int) spinSummerDays.Value;            // Порог кол-ва суток
			Value.SummerCondition.UsePeriod = checkSummerUsePeriod.Checked;		// Вкл./Выкл.
			// The period is rebuilt even when UsePeriod is off. In that case ValidateData did not
			// check the month combos, so an empty one passes 0 as its month.
			Value.SummerCondition.Period = new PeriodDayInterval((int)spinSummerDay1.Value, comboSummerMonth1.SelectedIndex + 1, (int) spinSummerDay2.Value, comboSummerMonth2.SelectedIndex + 1);	// Период
			Value.SummerCondition.ByT1 = checkSummerByT1.Checked;				// Вкл./Выкл.
			Value.SummerCondition.T1 = spinSummerT1.Value;						// Температура в подающем канале
			Value.SummerCondition.ByM1 = checkSummerByM1.Checked;				// Вкл./Выкл.
			Value.SummerCondition.M1 = spinSummerM1.Value;						// Массовый расход  в подающем канале
			// Reverses the shift done in LoadData: index 0 is stored as 1 and index 1 as 2.
			Value.SummerCondition.ConditionType = (SetConditionTypeEnum)(comboSummerConditionType.SelectedIndex + 1);	// Тип логического условия
			Value.SummerCondition.ByT2 = checkSummerByT2.Checked;				// Вкл./Выкл.
			Value.SummerCondition.T2 = spinSummerT2.Value;						// Температура в обратном канале
			Value.SummerCondition.ByM2 = checkSummerByM2.Checked;				// Вкл./Выкл.
			Value.SummerCondition.M2 = spinSummerM2.Value;						// Массовый расход в обратном канале

			/* *** Отопительный режим работы *** */
			Value.WinterCondition.Enable = checkWinterEnable.Checked;			// Вкл./Выкл.
			Value.WinterCondition.Days = (int) spinWinterDays.Value;			// Порог кол-ва суток
			Value.WinterCondition.UsePeriod = checkWinterUsePeriod.Checked;		// Вкл./Выкл.
			Value.WinterCondition.Period = new PeriodDayInterval((int)spinWinterDay1.Value, comboWinterMonth1.SelectedIndex + 1, (int)spinWinterDay2.Value, comboWinterMonth2.SelectedIndex + 1);	// Период
			Value.WinterCondition.ByT1 = checkWinterByT1.Checked;				// Вкл./Выкл.
			Value.WinterCondition.T1 = spinWinterT1.Value;						// Температура в подающем канале
			Value.WinterCondition.ByM1 = checkWinterByM1.Checked;				// Вкл./Выкл.
			Value.WinterCondition.M1 = spinWinterM1.Value;						// Массовый расход в подающем канале
			Value.WinterCondition.ConditionType = (SetConditionTypeEnum)(comboWinterConditionType.SelectedIndex + 1); // Тип логического условия
			Value.WinterCondition.ByT2 = checkWinterByT2.Checked;				// Вкл./Выкл.
			Value.WinterCondition.T2 = spinWinterT2.Value;						// Температура в обратном канале
			Value.WinterCondition.ByM2 = checkWinterByM2.Checked;				// Вкл./Выкл.
			Value.WinterCondition.M2 = spinWinterM2.Value;						// Массовый расход в обратном канале

			/* *** Общее *** */
			Value.UseSuggest = checkUseSuggest.Checked;							// Вкл./Выкл.
			// ValidateData has already rejected any EditValue that is not a PollDataTypeEnum.
			Value.PollDataType = (PollDataTypeEnum) comboPollDataType.EditValue;// Архивные/Актуальные

            return true;
		}

		/// <summary>Событие при включения или выключении режима.</summary>
		private void CheckedChanged(object sender, EventArgs e)
		{
			// When the flag is false, as it is during LoadData, nothing is changed. Each season's
			// Enable checkbox gates all of that season's editors, and each threshold or period
			// editor also needs its own checkbox.
			if (IsDataLoaded)
			{
				// летний режим
				spinSummerDays.Enabled = checkSummerEnable.Checked;						// Кол-во суток
				comboSummerConditionType.Enabled = checkSummerEnable.Checked;			// логический оператор

				checkSummerUsePeriod.Enabled = checkSummerEnable.Checked;				// Период
				// The four period editors become editable only when both the season and its period
				// checkbox are on.
				spinSummerDay1.Enabled = checkSummerEnable.Checked && checkSummerUsePeriod.Checked;
				comboSummerMonth1.Enabled = checkSummerEnable.Checked && checkSummerUsePeriod.Checked;
				spinSummerDay2.Enabled = checkSummerEnable.Checked && checkSummerUsePeriod.Checked;
				comboSummerMonth2.Enabled = checkSummerEnable.Checked && checkSummerUsePeriod.Checked;

				checkSummerByT1.Enabled = checkSummerEnable.Checked;					// Температура подающий канал
				spinSummerT1.Enabled = checkSummerEnable.Checked && checkSummerByT1.Checked;

				checkSummerByM1.Enabled = checkSummerEnable.Checked;					// Масса подающий канал
				spinSummerM1.Enabled = checkSummerEnable.Checked && checkSummerByM1.Checked;

				checkSummerByT2.Enabled = checkSummerEnable.Checked;					// Температура обратный канал
				spinSummerT2.Enabled = checkSummerEnable.Checked && checkSummerByT2.Checked;

				checkSummerByM2.Enabled = checkSummerEnable.Checked;					// Масса обратный канал
				spinSummerM2.Enabled = checkSummerEnable.Checked && checkSummerByM2.Checked;

				// зимний режим
				spinWinterDays.Enabled = checkWinterEnable.Checked;
				comboWinterConditionType.Enabled = checkWinterEnable.Checked;

				checkWinterUsePeriod.Enabled = checkWinterEnable.Checked;
				spinWinterDay1.Enabled = checkWinterEnable.Checked && checkWinterUsePeriod.Checked;
				comboWinterMonth1.Enabled = checkWinterEnable.Checked && checkWinterUsePeriod.Checked;
				spinWinterDay2.Enabled = checkWinterEnable.Checked && checkWinterUsePeriod.Checked;
				comboWinterMonth2.Enabled = checkWinterEnable.Checked && checkWinterUsePeriod.Checked;

				checkWinterByT1.Enabled = checkWinterEnable.Checked;
				spinWinterT1.Enabled = checkWinterEnable.Checked && checkWinterByT1.Checked;

				checkWinterByM1.Enabled = checkWinterEnable.Checked;
				spinWinterM1.Enabled = checkWinterEnable.Checked && checkWinterByM1.Checked;

				checkWinterByT2.Enabled = checkWinterEnable.Checked;
				spinWinterT2.Enabled = checkWinterEnable.Checked && checkWinterByT2.Checked;

				checkWinterByM2.Enabled = checkWinterEnable.Checked;
				spinWinterM2.Enabled = checkWinterEnable.Checked && checkWinterByM2.Checked;

				// общее
				checkUseSuggest.Enabled = checkSummerEnable.Checked || checkWinterEnable.Checked;
				comboPollDataType.Enabled = checkSummerEnable.Checked || checkWinterEnable.Checked;
            }
		}
    }
}
