/*
 * Pairs an equipment task, fixed at construction, with a completion flag that any code in the
 * assembly can set.
 */
namespace ObvaTo.Services.DataService
{
    internal class PollDataControlTask
    {
        // ---------- Автоматические свойства ----------

        internal DsEquipTask EquipTask { get; private set; }
        internal bool IsCompleted { get; set; }

        // ---------- Конструктор класса ----------

        internal PollDataControlTask(DsEquipTask equipTask)
        {
            this.EquipTask = equipTask;
        }
    }
}
