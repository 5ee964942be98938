/*
 * Answers the subscriber's IsDisposed question by forwarding the form's own disposed state.
 */
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspFormMeasureSchemeList : VspForm, ISubscriberToCollection
    {        
        bool ISubscriber.IsDisposed => base.IsDisposed;
    }
}
