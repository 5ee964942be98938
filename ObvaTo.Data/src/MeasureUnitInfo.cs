using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Единица измерения: тип, обозначение, группа и перевод в базовую единицу группы.
    /// </summary>
    public class MeasureUnitInfo
    {
        public MeasureUnitTypeEnum Type { get; private set; }

        /// <summary>
        /// Обозначение единицы (например, "м3").
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Группа единицы (null - единица вне групп, например формат даты).
        /// </summary>
        public MeasureUnitGroupInfo Group { get; internal set; }

        /// <summary>
        /// Перевод значения в этой единице в базовую единицу группы (null - единица вне групп).
        /// </summary>
        public ConvertInfo BaseConvert { get; private set; }

        /// <summary>
        /// Базовая единица группы (None - единица вне групп).
        /// </summary>
        public MeasureUnitTypeEnum BaseType => Group?.BaseMeasureUnit.Type ?? MeasureUnitTypeEnum.None;

        /// <summary>
        /// Код UN/CEFACT единицы (null - не задан).
        /// </summary>
        public MeasureUnitUneceInfo MeasureUnitUneceInfo { get; internal set; }

        internal MeasureUnitInfo(MeasureUnitTypeEnum type, string name, ConvertInfo baseConvert)
        {
            Type = type;
            Name = name;
            BaseConvert = baseConvert;
        }

        /// <summary>
        /// Переводит значение из этой единицы в единицу measureUnit той же группы.
        /// </summary>
        public double ConvertTo(double value, MeasureUnitInfo measureUnit)
        {
            return MeasureUnitHelper.Convert(value, this, measureUnit);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
