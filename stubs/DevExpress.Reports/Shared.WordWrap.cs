// Stand-in for DevExpress (not the vendor's code): word wrapping of text (shared by the report and WinForms stand-ins).
namespace DevExpress.Utils
{
	public enum WordWrap { Default, Wrap, NoWrap }
}
