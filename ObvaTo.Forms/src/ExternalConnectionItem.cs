using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.External;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Binds a connection type to its combo entry and its settings editor (an
    /// IExternalConnectionSettings control) in VspExternalConnectionControl.
    /// </summary>
    internal class ExternalConnectionItem
    {
        internal ExternalConnectionTypeEnum Type { get; }
        internal string Name { get; }
        internal ImageComboBoxItem ComboItem { get; }
        internal XtraUserControl Editor { get; }
        internal string Title { get; }

        internal ExternalConnectionItem(ExternalConnectionTypeEnum type, int imageIndex, XtraUserControl editor, string title)
        {
            Type = type;
            Name = VspCommonHelper.GetDescription(type);
            ComboItem = new ImageComboBoxItem(Name, this, imageIndex);
            Editor = editor;
            Title = title;
        }
    }
}
