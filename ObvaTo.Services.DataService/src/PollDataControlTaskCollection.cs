using System.Collections.Generic;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Сущность с данными о проблемных заданиях на опрос.
    /// </summary>
    internal class PollDataControlTaskCollection
    {
        /// <summary>
        /// Список проблемных заданий.
        /// </summary>
        internal List<PollDataControlTask> Tasks { get; private set; }
        /// <summary>
        /// Номер инкремента.
        /// </summary>
        internal int Number { get; set; }
        /// <summary>
        /// Следующий номер инкремента.
        /// </summary>
        internal int NextNumber { get; set; }

        // ---------- Конструктор(ы) и Деструктор(ы) ----------

        internal PollDataControlTaskCollection()
        {
            // The list starts empty, and the problem jobs are added by the caller.
            Tasks = new List<PollDataControlTask>();
            // Both counters start at zero; only the caller moves Number and NextNumber forward.
            Number = 0;
            NextNumber = 0;
        }
    }
}
