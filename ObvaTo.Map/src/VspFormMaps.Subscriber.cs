using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Map
{
    /// <summary>
    /// Класс представления VSP-формы карты
    /// </summary>
    public partial class VspFormMaps : VspForm, ISubscriberToCollection
    {
        /// <summary>
        /// Forwards the subscriber's disposed flag to the form's own IsDisposed, so collection
        /// subscribers can tell when this form has been closed.
        /// </summary>
        bool ISubscriber.IsDisposed => base.IsDisposed;
        
    }
}
