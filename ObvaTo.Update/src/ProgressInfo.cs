/*
 * Keeps the current progress text, subtext, percent and bar style, and raises ProgressChanged when
 * they change. Each setter has an overload with a forceEvent flag. Passing false updates the state
 * without raising the event, so several values can be changed and then announced with a single
 * event.
 */
namespace ObvaTo.Update
{
    public class ProgressInfo
    {
        /// <summary>
        /// Passed back unchanged in every ProgressChanged event.
        /// </summary>
        public object UserState { get; set; }

        public VspProgressBarStyle? BarStyle { get; set; }

        public int? Percent { get; set; }
        public string TextProgress { get; set; }
        public string TextSub { get; set; }
        public ProgressInfo()
        {
        }

        public void SetProgress(string text, int? percent = null)
        {
            SetProgress(true, text, percent);
        }
        /// <summary>
        /// Leaves BarStyle as it was, unlike the overload that takes a bar style.
        /// </summary>
        public void SetProgress(bool forceEvent, string text, int? percent)
        {
            TextProgress = text;
            Percent = percent;
            if (forceEvent)
                ProgressChanged?.Invoke(this, new VspThreadProgressChangedEventArgs(Percent, UserState));
        }

        public void SetProgress(string text, int? percent, VspProgressBarStyle? barStyle)
        {
            SetProgress(true, text, percent, barStyle);
        }
        public void SetProgress(bool forceEvent, string text, int? percent, VspProgressBarStyle? barStyle)
        {
            TextProgress = text;
            BarStyle = barStyle;
            Percent = percent;
            if (forceEvent)
                ProgressChanged?.Invoke(this, new VspThreadProgressChangedEventArgs(Percent, UserState));
        }

        public event VspThread.VspThreadProgressChangedHandler ProgressChanged;

        public void SetProgressSubText(string textSub)
        {
            SetProgressSubText(true, textSub);
        }
        public void SetProgressSubText(bool forceEvent, string textSub)
        {
            TextSub = textSub;
            if (forceEvent)
                ProgressChanged?.Invoke(this, new VspThreadProgressChangedEventArgs(Percent, UserState));
        }

        public void SetProgressPercent(int percent)
        {
            SetProgressPercent(true, percent);
        }
        public void SetProgressPercent(bool forceEvent, int percent)
        {
            Percent = percent;
            if (forceEvent)
                ProgressChanged?.Invoke(this, new VspThreadProgressChangedEventArgs(Percent, UserState));
        }
    }
}
