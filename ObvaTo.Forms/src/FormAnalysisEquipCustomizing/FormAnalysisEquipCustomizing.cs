using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.FormAnalysisEquipCustomizing
{
    /// <summary>
    /// One settings set of a given type with its parameters, as handed to the worker.
    /// </summary>
    class WorkerSet
    {
        internal EquipCustomizingSetEnum Type { get; set; }
        internal DbSet Set { get; set; }
        internal List<WrapEquipSetParam> Params { get; set; }
    }

    /// <summary>
    /// Values are read-only from outside and are never assigned in this class.
    /// </summary>
    class WorkerResultTimeItem
    {
        // Время
        internal string Name { get; set; }
        // Значение ЗУ: Текущая
        internal MeasureValue Current { get; private set; }
        // Значение ЗУ: Стандартная
        internal MeasureValue Standart { get; private set; }
        // Значение ЗУ: Проектная
        internal MeasureValue Project { get; private set; }
    }
}
