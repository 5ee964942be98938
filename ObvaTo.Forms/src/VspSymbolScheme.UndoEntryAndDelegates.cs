/*
 * Declares, inside VspSymbolScheme, a two-field undo/redo record and the delegate signatures for
 * the control's key, selection, move and undo/redo-count events.
 */
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public partial class VspSymbolScheme : XtraScrollableControl
    {
        /// <summary>
        /// An undo/redo record made of an int code and a string; nothing here fixes which values
        /// addEditRemove takes.
        /// </summary>
        public struct FUndoRedoUzelSchemaEditor
        {
            public int addEditRemove;
            public string strItem;
        }

        public delegate void KeyDownEventArgs(object sender, KeyEventArgs e);
        public delegate void SelectedItemChangedEventHandler(object sender, VspSymbolScheme.ItemChangedEventArgs e);
        /// <summary>
        /// Uses the same ItemChangedEventArgs as the selection-changed delegate.
        /// </summary>
        public delegate void SelectedItemMovedEventHandler(object sender, VspSymbolScheme.ItemChangedEventArgs e);
        public delegate void UndoRedoCountChangedEventHandler(object sender, VspSymbolScheme.UndoRedoCountChangedEventArgs e);
    }
}
