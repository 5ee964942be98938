using DevExpress.Xpo;
using System.Linq;
using ObvaTo.Data.Common;
using ObvaTo.Data.SpDef;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data
{
    /// <summary>
    /// Автоматическая установка сезонности
    /// </summary>
    public class SeasonAutoSet
    {
        /// <summary>
        /// Наименование настройки для сдекларурованный настроек системы
        /// </summary>
        public const string PropertyName = "Analysis.SeasonAutoSet";        

        /// <summary>
        /// Условия для зимней сезонности
        /// </summary>
        public SeasonAutoSetCondition WinterCondition { get; private set; }

        /// <summary>
        /// Условия для летней сезонности
        /// </summary>
        public SeasonAutoSetCondition SummerCondition { get; private set; }

        /// <summary>
        /// Если true, результатом определения сезонности показаний
        /// будут считаться правила имеющие больший приоритет (установленный вручную - не авто)
        /// </summary>
        public bool UseSuggest { get; set; }

        /// <summary>
        /// Тип сохраненных показаний, которые будут участвовать в определении сезонности
        /// </summary>
        public PollDataTypeEnum PollDataType { get; set; }

        /// <summary>
        /// Конструктор новой настройки
        /// </summary>
        public SeasonAutoSet()
        {
            // Winter uses And over 15 Sep–30 Oct, and summer uses Or over 15 Apr–31 May. Both
            // conditions start disabled, since the condition constructor sets Enable to false.
            WinterCondition = new SeasonAutoSetCondition()
            {
                ConditionType = SetConditionTypeEnum.And,
                Period = new PeriodDayInterval(15, 9, 30, 10)
            };

            SummerCondition = new SeasonAutoSetCondition() 
            {
                ConditionType = SetConditionTypeEnum.Or,
                Period = new PeriodDayInterval(15, 4, 31, 5)
            };

            // By default suggestions are used, and hourly archive readings are examined.
            UseSuggest = true;
            PollDataType = PollDataTypeEnum.ArchiveHour;
        }

        public string ToJson()
        {
            // Property names are written in camelCase. Reading them back works because Newtonsoft
            // matches names case-insensitively on deserialization.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings() {
                ContractResolver = new CamelCasePropertyNamesContractResolver()                
            });   
        }

        public static SeasonAutoSet FromJson(string val)
        {
            return JsonConvert.DeserializeObject<SeasonAutoSet>(val);
        }

        /// <summary>
        /// Сколько следующих показаний, относительно
        /// начала измерения следует опросить для определения сезонности
        /// </summary>
        /// <param name="pollDataType">Тип показаний</param>
        /// <returns></returns>
        public int GetCountNextRows(PollDataTypeEnum pollDataType)
        {
            var conditions = new SeasonAutoSetCondition[] { WinterCondition, SummerCondition };

            // Takes the larger row count of the two conditions, so the window is long enough for
            // whichever condition needs more readings.
            return conditions.Max((con)=> con.GetCountNextRows(pollDataType));
        }
    }
}
