using DevExpress.XtraWizard;

namespace ObvaTo.Update.Setup.Common;

/// <summary>
/// Шаг работы.
/// </summary>
public class WorkStep
{
    /// <summary>
    /// Возможность вызова страницы извне.
    /// </summary>
    public bool Enable { get; set; }

    /// <summary>
    /// Страница.
    /// </summary>
    public BaseWizardPage Page { get; set; }

    /// <summary>
    /// Конструктор класса.
    /// </summary>
    public WorkStep()
    {
        // A new step can be opened from outside until Enable is cleared; Page must be assigned
        // before use.
        Enable = true;
        Page = null;
    }
}
