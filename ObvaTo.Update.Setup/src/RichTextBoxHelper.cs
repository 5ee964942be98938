/*
 * Appends formatted text to a RichTextBox through extension methods. All the overloads funnel into
 * one AddText that turns a style value into a colour, a size and a font style, then inserts the
 * text at the current selection. RichTextItem carries the same four inputs (style, text, colour,
 * newline flag) as a plain data object.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ObvaTo.Update.Setup {
    public static class RichTextBoxHelper {
        /// <summary>
        /// Formatting is set on the selection before the text is assigned, so the inserted text
        /// takes that font and colour. Example: Title with no colour gives green 12-point regular
        /// text, and Bold with Color.Red gives red bold text at the control's own font size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddText(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle, Color? textForeColor, bool addNewLine) {
            Color c;
            // Default colour: Title is green, and every other style, including Bold and Underline,
            // uses the system control-text colour.
            switch (textStyle) {
            case RichTextBoxHelperStyle.Title:
                c = Color.Green;
                break;
            case RichTextBoxHelperStyle.Text:
            default:
                c = SystemColors.ControlText;
                break;
            }
            float e;
            // Only Title uses a fixed 12-point size. Other styles keep the control's font size,
            // not the selection's.
            switch (textStyle) {
            case RichTextBoxHelperStyle.Title:
                e = 12f;
                break;
            case RichTextBoxHelperStyle.Text:
            default:
                e = rich.Font.Size;
                break;
            }
            // Only Bold and Underline change the font style, so Title stays regular. The family
            // comes from the current selection font.
            rich.SelectionFont = new Font(rich.SelectionFont.FontFamily, (float)e, textStyle == RichTextBoxHelperStyle.Bold ? FontStyle.Bold : textStyle == RichTextBoxHelperStyle.Underline ? FontStyle.Underline : FontStyle.Regular, GraphicsUnit.Point);
            // An explicit colour always overrides the style's default colour.
            if (textForeColor.HasValue)
                rich.SelectionColor = textForeColor.Value;
            else
                rich.SelectionColor = c;
            // Assigning SelectedText replaces any selected text and inserts at the caret, so the
            // text is appended only when the caret sits at the end. A newline adds "\r\n".
            if (addNewLine)
                rich.SelectedText = text + "\r\n";
            else
                rich.SelectedText = text;
        }

        /// <summary>
        /// These overloads only fix the colour (none or given) and the newline flag before calling
        /// the full AddText.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddText(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle)
        {
            RichTextBoxHelper.AddText(rich, text, textStyle, new Color?(), false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddText(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle, Color textForeColor)
        {
            RichTextBoxHelper.AddText(rich, text, textStyle, new Color?(textForeColor), false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddTextNL(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle)
        {
            RichTextBoxHelper.AddText(rich, text, textStyle, new Color?(), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddTextNL(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle, Color textForeColor)
        {
            RichTextBoxHelper.AddText(rich, text, textStyle, new Color?(textForeColor), true);
        }
    }

    /// <summary>
    /// Describes one piece of text with the same inputs AddText takes. A null ForeColor means the
    /// style's default colour is used.
    /// </summary>
    public class RichTextItem {
        private RichTextBoxHelperStyle style;
        private string text;
        private bool newLine;
        private Color? foreColor;

        public RichTextBoxHelperStyle Style {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return style;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                style = value;
            }
        }

        public string Text {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return text;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                text = value;
            }
        }

        public bool NewLine {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return newLine;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                newLine = value;
            }
        }

        public Color? ForeColor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return foreColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                foreColor = value;
            }
        }

        /// <summary>
        /// Items end with a newline unless a caller turns it off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RichTextItem() {
            NewLine = true;
        }
    }
}
