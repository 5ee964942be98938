namespace ObvaTo.Forms
{
    /// <summary>
    /// Parameters of the "time of work below the limit" event (event 200 of the set-point groups):
    /// its setting is an AnalysisSettingOutOfSetPoint, edited as the other set-point events are.
    /// </summary>
    public class VspAnalysisSettingTimeWorkLoControl : VspAnalysisSettingOutOfSetPointControl
    {
    }
}
