/*
 * Wraps a dragged object together with the control the drag started from, so drop targets can
 * recognise drags between this program's controls.
 */
namespace ObvaTo.Forms
{ 
    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;
    using System.Windows.Forms;
    using ObvaTo.Data;

    public class VspDragObject
    {
        public Control SourceControl { get; private set; }
        public object DragObject { get; private set; }

        public VspDragObject(Control sourceControl, object dragObject)
        {
            SourceControl = sourceControl;
            DragObject = dragObject;
        }

        public static VspDragObject GetData(IDataObject dataObject)
        {
            // Returns null unless the data holds a VspDragObject stored under that type's format.
            if (dataObject.GetDataPresent(typeof(VspDragObject)))
            {
                var dragData = dataObject.GetData(typeof(VspDragObject));

                if (dragData is VspDragObject)
                    return dragData as VspDragObject;
            }

            return null;
        }
    }
}
