// Stand-in for DevExpress (not the vendor's code): a three-state switch whose Default follows the owner (shared by the report and WinForms stand-ins).
namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
}
