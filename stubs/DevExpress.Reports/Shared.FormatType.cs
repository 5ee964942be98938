// Stand-in for DevExpress (not the vendor's code): the kind of a value format (shared by the report and WinForms stand-ins).
namespace DevExpress.Utils
{
	public enum FormatType { None, Numeric, DateTime, Custom }
}
