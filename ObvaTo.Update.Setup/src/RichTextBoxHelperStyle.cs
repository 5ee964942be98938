/*
 * Declares four text style values, numbered by declaration order from Title 0 to Underline 3.
 */
namespace ObvaTo.Update.Setup
{
    using System.Windows.Forms;

    public enum RichTextBoxHelperStyle
    {
        Title,

        Text,

        Bold,

        Underline
    }
}
