// Stand-in for DevExpress (not the vendor's code): vertical text alignment (shared by the report and WinForms stand-ins).
namespace DevExpress.Utils
{
	public enum VertAlignment { Default, Top, Center, Bottom }
}
