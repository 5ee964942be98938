/*
 * Supporting types for VspFormWorker: the event args pair the worker form with a typed argument
 * object, and the state holds window text, progress text and an optional progress percentage.
 */
namespace ObvaTo.Forms
{
    public class VspFormWorkerWorkEventArgs<T>
        where T : class
    {
        public VspFormWorker Form { get; private set; }
        public T Args { get; private set; }

        public VspFormWorkerWorkEventArgs(VspFormWorker form, T args)
        {
            Form = form;
            Args = args;
        }
    }

    public class VspFormWorkerState
    {
        public string WindowText { get; set; }
        public string ProgressText { get; set; }
        public int? ProgressPercent { get; set; }

        public VspFormWorkerState()
        { }
    }
}
