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
    /// One parameter at a reading time: its current value and the values of the standard and
    /// project sets, all settable by the code that builds the item.
    /// </summary>
    class WorkerResultTimeItem
    {
        // Время
        internal string Name { get; set; }
        // Значение ЗУ: Текущая
        internal MeasureValue Current { get; set; }
        // Значение ЗУ: Стандартная
        internal MeasureValue Standart { get; set; }
        // Значение ЗУ: Проектная
        internal MeasureValue Project { get; set; }
    }
}
