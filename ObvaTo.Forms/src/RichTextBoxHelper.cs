/*
 * Writes styled text into a RichTextBox by setting the selection font and colour and then
 * assigning SelectedText, so the text goes in at the caret or replaces the current selection. The
 * four shorter overloads forward to the five-argument AddText, differing only in the colour
 * override and the trailing line break. RichTextItem carries the same choices as plain data.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObvaTo.Forms {
    public static class RichTextBoxHelper {
        public static void AddText(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle, Color? textForeColor, bool addNewLine) {
            Color c;
            float fs;

            switch (textStyle) {
                case RichTextBoxHelperStyle.Title:
                    c = VspFormCommonHelper.ColorSuccess;
                    // Title size is a fixed 12 pixels, not scaled by screen DPI the way the Text
                    // style is.
                    fs = 12f;
                    break;

                case RichTextBoxHelperStyle.Text:
                default:
                    c = VspFormCommonHelper.ColorControlText;
                    using (Graphics g = rich.CreateGraphics()) {
                        // Converts the box's point size to pixels because the new Font is built
                        // with GraphicsUnit.Pixel; for example, 9 pt at 96 DPI gives 9 × 96 / 72 =
                        // 12 px.
                        fs = rich.Font.SizeInPoints * g.DpiY / 72f;
                    }
                    break;
            }

            // устанавливаем шрифт
            rich.SelectionFont = new Font(rich.SelectionFont.FontFamily, fs, GraphicsUnit.Pixel);
            // устанавливаем цвет текста
            if (textForeColor != null) {
                rich.SelectionColor = (Color)textForeColor;
            } else {
                rich.SelectionColor = c;
            }

            // добавляем текст
            if (addNewLine) {
                rich.SelectedText = text + "\r\n";
            } else {
                rich.SelectedText = text;
            }
        }

        public static void AddText(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle) {
            AddText(rich, text, textStyle, null, false);
        }

        public static void AddText(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle, Color textForeColor) {
            AddText(rich, text, textStyle, textForeColor, false);
        }

        public static void AddTextNL(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle) {
            AddText(rich, text, textStyle, null, true);
        }

        public static void AddTextNL(this RichTextBox rich, string text, RichTextBoxHelperStyle textStyle, Color textForeColor) {
            AddText(rich, text, textStyle, textForeColor, true);
        }
    }

    public class RichTextItem {
        public RichTextBoxHelperStyle Style { get; set; }
        public string Text { get; set; }
        public bool NewLine { get; set; }
        public Color? ForeColor { get; set; }

        /// <summary>
        /// NewLine defaults to true, matching the AddTextNL behaviour of ending the text with
        /// "\r\n".
        /// </summary>
        public RichTextItem() {
            this.NewLine = true;
        }
    }
}
