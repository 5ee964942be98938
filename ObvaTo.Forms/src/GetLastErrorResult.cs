/*
 * A subset of Win32 GetLastError codes; ERROR_SUCCESS is zero.
 */
namespace ObvaTo.Forms
{
	public enum GetLastErrorResult : int
	{
		ERROR_SUCCESS								=	0,
		ERROR_FILE_NOT_FOUND						=	2,
		ERROR_BAD_EXE_FORMAT						=	193,
		ERROR_RESOURCE_TYPE_NOT_FOUND				=	1813
	}
}
