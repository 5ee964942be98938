using System.Collections.Generic;

namespace ObvaTo.Update.Setup.Common;

/// <summary>
/// Коллекция шагов.
/// </summary>
public class WorkStepCollection
{
    /// <summary>
    /// Шаги работы.
    /// </summary>
    public List<WorkStep> Steps { get; private set; }

    /// <summary>
    /// Конструктор класса.
    /// </summary>
    public WorkStepCollection()
    {
        // The list is created once and the setter is private, so Steps is never null and is shared
        // by all holders of the collection.
        Steps = new List<WorkStep>();
    }
}
