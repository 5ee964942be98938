/*
 * Shows a modal progress dialog that runs caller-supplied work on a background VspThread and
 * closes itself when that work ends. OnLoadData collects the non-null parameter objects, and Shown
 * starts the thread with them. The thread's Work and ProgressChanged events are re-raised to this
 * form's subscribers, wrapped together with the form. A user close while the thread runs asks for
 * confirmation through VspFormCancel; a confirmed cancel or completion stores Params.Result,
 * keeping whichever came first, and sets needClose so the close goes through.
 */
using System.Linq;

namespace ObvaTo.Forms
{
    public partial class VspFormWorker : VspForm
    {
        private object[] workerArgs;
        private VspFormCancel formCancel;
        /// <summary>
        /// Becomes true once closing is allowed; while it is false and the thread still runs,
        /// FormClosing cancels the close.
        /// </summary>
        private bool needClose;

        public event System.EventHandler<VspFormWorkerWorkEventArgs<ObvaTo.VspThreadWorkEventArgs>> Work;
        public event System.EventHandler<VspFormWorkerWorkEventArgs<ObvaTo.VspThreadProgressChangedEventArgs>> ProgressChanged;

        public string ProgressText
        {
            get => this.StatusText.Text;
            set => this.StatusText.Text = value;
        }
        /// <summary>
        /// Null stands for an indeterminate bar: null or any value outside 0..100 switches to
        /// Marquee and leaves Value untouched. For example, 150 gives Marquee, and 40 sets Value to
        /// 40 with Blocks style.
        /// </summary>
        public int? ProgressPercent
        {
            get
            {
                if (this.progressBar.Style != System.Windows.Forms.ProgressBarStyle.Marquee)
                    return this.progressBar.Value;
                return null;
            }
            set
            {
                if (value != null && 0 <= value && value <= 100)
                {
                    this.progressBar.Value = (int)value;
                    this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
                }
                else
                {
                    this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
                }
            }
        }

        public VspFormWorker()
            => this.InitializeComponent();

        protected override void OnLoadData()
        {
            // Null entries are dropped, so the thread receives only real arguments.
            this.workerArgs = Params.Objects.Where(obj => obj != null).ToArray();
            this.IsDataLoaded = true;
        }

        private void FormWorker_Shown(object sender, System.EventArgs e)
        {
            // A Work subscriber must exist before the thread starts, because that handler is what
            // does the actual work.
            if (this.Work == null)
                throw new System.ArgumentNullException(nameof(this.Work));
            if (this.workerArgs == null)
            {
                this.worker.Run();
                return;
            }
            this.worker.Run(this.workerArgs);
        }
        /// <summary>
        /// Called from both FormClosing and worker_Complete; the null check turns a repeat call
        /// into a no-op, and Activate returns focus to this form.
        /// </summary>
        private void CloseCancelForm()
        {
            if (this.formCancel != null)
            {
                this.formCancel.Close();
                this.formCancel.Dispose();
                this.formCancel = null;
                this.Activate();
            }
        }
        private void FormWorker_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Only user or unspecified closes ask for confirmation; every other close reason
            // passes straight through.
            if (e.CloseReason == System.Windows.Forms.CloseReason.None ||
                e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                if (this.worker.IsWork)
                {
                    System.Windows.Forms.DialogResult? formCancelResult = null;
                    try
                    {
                        this.formCancel = new VspFormCancel();
                        formCancelResult = this.formCancel.ShowDialog(this);
                    }
                    finally
                    {
                        this.CloseCancelForm();
                    }

                    if (formCancelResult != null && formCancelResult == System.Windows.Forms.DialogResult.Yes)
                    {
                        // The cancel result is stored only if completion has not already set one.
                        if (Params.Result == null)
                            Params.Result = new ObvaTo.VspThreadCompleteEventArgs(null, ObvaTo.Data.ErrorEnum.UserCanceled, null, true);
                        this.needClose = true;
                    }
                    e.Cancel = !this.needClose;
                }
            }
        }
        private void FormWorker_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Stops a thread that is still running after the form has closed, for example after a
            // confirmed cancel.
            if (this.worker.IsWork)
                this.worker.Abort(throwByTokenSource: true);
        }
        private void butCancel_Click(object sender, System.EventArgs e)
            => this.Close();
        private void worker_Work(object sender, ObvaTo.VspThreadWorkEventArgs e)
            => this.Work?.Invoke(this, new VspFormWorkerWorkEventArgs<ObvaTo.VspThreadWorkEventArgs>(this, e));
        private void worker_ProgressChanged(object sender, ObvaTo.VspThreadProgressChangedEventArgs e)
            => this.ProgressChanged?.Invoke(this, new VspFormWorkerWorkEventArgs<ObvaTo.VspThreadProgressChangedEventArgs>(this, e));
        private void worker_Complete(object sender, ObvaTo.VspThreadCompleteEventArgs e)
        {
            this.CloseCancelForm();
            if (Params.Result == null)
                Params.Result = e;
            // Setting needClose before Close lets FormClosing allow the close even if IsWork still
            // reports true.
            this.needClose = true;
            this.Close();
        }
    }
}
