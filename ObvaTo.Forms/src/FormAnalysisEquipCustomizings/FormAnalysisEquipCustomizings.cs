/*
 * Holds the input and the shared progress of an analysis over several equipment items. The
 * settings give the equipment ids and the time range. The result keeps one entry per equipment,
 * keyed by its Id, and each entry has a standard part and a project part. Percent is derived from
 * how many entries are done, and recording an error both stores the message and marks the entry
 * done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using System.Collections.ObjectModel;

namespace ObvaTo.Forms.FormAnalysisEquipCustomizings
{
    class WorkerSettings
    {
        internal List<int> EquipIds { get; set; }
        // Время начала анализа
        internal DateTime TimeStart { get; set; }
        // Время конца анализа
        internal DateTime TimeEnd { get; set; }
    }

    class WorkerResult
    {
        // Общая ошибка вычислений
        internal string Error { get; set; }
        // Процент выполнения
        internal int Percent
        {
            get
            {
                if (Items.Count == 0) return 0;
                // Integer division rounds down: with 2 of 3 entries done, 200 / 3 gives 66.
                return 100 * Items.Values.Count(it => it.IsDone) / Items.Count;
            }
        }
        // Результаты для каждого комплекса
        internal Dictionary<int, WorkerResultItem> Items { get; private set; } = new Dictionary<int, WorkerResultItem>();
        // Установить ошибку для измерения
        internal void SetError(WorkerResultItem item, string error)
        {
            item.State = error;
            item.IsDone = true;
        }
        // Установить ошибку для комплекса
        internal void SetError(DbEquip dbEquip, string error)
        {
            // Throws KeyNotFoundException if no entry was added under this equipment's Id.
            SetError(Items[dbEquip.Id], error);
        }
    }

    class WorkerResultItem
    {
        // Идентификатор комплекса
        internal int EquipId { get; set; }
        // Завершено
        internal bool IsDone { get; set; }
        // Состояние вычислений для комплекса
        internal string State { get; set; }
        // Измерения (стандартные, проектные)
        internal ReadOnlyDictionary<EquipCustomizingSetEnum, WorkerResultItemPart> Parts { get; private set; } = new ReadOnlyDictionary<EquipCustomizingSetEnum, WorkerResultItemPart>(new Dictionary<EquipCustomizingSetEnum, WorkerResultItemPart>()
        {
            { EquipCustomizingSetEnum.Standart, new WorkerResultItemPart() },
            { EquipCustomizingSetEnum.Project, new WorkerResultItemPart() },
        });

        /// <summary>
        /// Both parts exist from construction, so callers fill them in place and never add keys to
        /// Parts.
        /// </summary>
        internal WorkerResultItem(int equipId)
        {
            this.EquipId = equipId;
        }
    }

    class WorkerResultItemPart
    {
        // Идентификатор измерения
        internal int? SetId { get; set; }
        // Сообщение
        internal string Message { get; set; }
    }
}
