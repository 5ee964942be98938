// Stand-in for DevExpress (not the vendor's code): horizontal text alignment (shared by the report and WinForms stand-ins).
namespace DevExpress.Utils
{
	public enum HorzAlignment { Default, Near, Center, Far }
}
