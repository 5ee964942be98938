/*
 * Rich text style choice: Title or Text.
 */
namespace ObvaTo.Forms
{
	public enum RichTextBoxHelperStyle
	{
		Title,
		Text
	}
}
