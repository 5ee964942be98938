/*
 * Combinable flags for Win32 LoadLibraryEx, such as loading a module only as a data file.
 */
using System;

namespace ObvaTo.Forms
{
	[Flags]
	public enum LoadLibraryExFlags : int
	{
		DONT_RESOLVE_DLL_REFERENCES		=	0x01,
		LOAD_LIBRARY_AS_DATAFILE		=	0x02,
		LOAD_WITH_ALTERED_SEARCH_PATH	=	0x08
	}
}
