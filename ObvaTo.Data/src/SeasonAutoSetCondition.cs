using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Условия для установки сезонного правила
    /// </summary>
    public class SeasonAutoSetCondition
    {
        /// <summary>
        /// Определять параметры по первым показаниям
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Количество дней
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// Использовать период дат
        /// </summary>
        public bool UsePeriod { get; set; }

        /// <summary>
        /// Период дат
        /// </summary>
        public PeriodDayInterval Period { get; set; }

        /// <summary>
        /// Условие установки (если с */или)
        /// </summary>
        public SetConditionTypeEnum ConditionType { get; set; }

        public bool ByT1 { get; set; }
        public bool ByM1 { get; set; }

        public decimal T1 { get; set; }
        public decimal M1 { get; set; }

        public bool ByT2 { get; set; }
        public bool ByM2 { get; set; }

        public decimal T2 { get; set; }
        public decimal M2 { get; set; }

        /// <summary>
        /// Defaults: disabled, 3 days, T1 and T2 checks on at 30.0, M1 and M2 checks off at 0.01,
        /// and a period of the whole year.
        /// </summary>
        public SeasonAutoSetCondition()
        {
            Enable = false;
            Days = 3;
            ConditionType = SetConditionTypeEnum.None;
            ByT1 = true;
            T1 = 30.0M;
            ByM1 = false;
            M1 = 0.01M;
            ByT2 = true;
            T2 = 30.0M;
            ByM2 = false;
            M2 = 0.01M;
            
            UsePeriod = true;
            Period = new PeriodDayInterval();
        }

        /// <summary>
        /// Сколько следующих показаний, относительно
        /// начала измерения следует опросить для определения сезонности
        /// </summary>           
        /// <param name="pollDataType">Тип показаний</param>
        /// <returns></returns>
        public int GetCountNextRows(PollDataTypeEnum pollDataType)
        {
            // Returns the number of rows after the first one. For 3 days that is 3*24-1 = 71
            // hourly rows or 2 daily rows. A disabled condition, non-positive days or any other
            // data type give 0.
            if (Enable && Days > 0)
            {
                switch (pollDataType)
                {
                    case PollDataTypeEnum.ArchiveHour:
                        return Days * 24 - 1;

                    case PollDataTypeEnum.ArchiveDay:
                        return Days - 1;
                }
            }

            return 0;
        }
    }
}
