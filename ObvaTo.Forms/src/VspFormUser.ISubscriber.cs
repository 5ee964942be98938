/*
 * Lets the form report whether it has been disposed to code that holds it as a subscriber.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public partial class VspFormUser : VspForm, ISubscriberToObject
    {
        /// <summary>
        /// Explicit member that forwards the form's own disposal flag.
        /// </summary>
        bool ISubscriber.IsDisposed => IsDisposed;
    }
}
