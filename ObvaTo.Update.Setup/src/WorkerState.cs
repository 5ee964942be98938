using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using ObvaTo.Forms;

namespace ObvaTo.Update.Setup;

/// <summary>
/// Состояние работы обработчика.
/// </summary>
public class WorkerState
{
    /// <summary>
    /// Задание стадии работы.
    /// </summary>
    public WorkerStateStage Stage { get; set; }

    /// <summary>
    /// Сообщение для положения индикации текущего процесса.
    /// </summary>
    public string ProgressText { get; set; }
        
    /// <summary>
    /// Стиль ProgressBar.
    /// </summary>
    public ProgressBarStyle ProgressStyle { get; set; }

    /// <summary>
    /// Страница, которую нужно перезагрузить. Если = null, то текущую.
    /// </summary>
    public BaseWizardPage PageToOpen { get; set; }


    /// <summary>
    /// Операции, выполненные процессом.
    /// </summary>
    public List<RichTextItem> RichCompleteItems { get; private set; }

    /// <summary>
    /// Операции, выполняемые процессом.
    /// </summary>
    public List<RichTextItem> RichComponentItems { get; private set; }

    /// <summary>
    /// Конструктор класса.
    /// </summary>
    public WorkerState()
    {
        // Defaults start at no stage with block-style progress and empty item lists.
        Stage = WorkerStateStage.None;
        // Both lists are created here and have private setters, so callers fill them but never get
        // null.
        RichCompleteItems = new List<RichTextItem>();
        RichComponentItems = new List<RichTextItem>();
        ProgressStyle = ProgressBarStyle.Blocks;
    }
}
