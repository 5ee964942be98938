/*
 * Declares a callback type that takes a file name and returns a Windows Forms DialogResult.
 */
using System.Windows.Forms;

namespace ObvaTo.Update
{
    public delegate DialogResult QueryDialogResult(string filename);
}
