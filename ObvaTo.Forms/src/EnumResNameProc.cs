/*
 * Callback signature for Win32 resource-name enumeration; returning true continues the
 * enumeration.
 */
using System;
using System.Runtime.InteropServices;

namespace ObvaTo.Forms
{
	[UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Auto)]
	public delegate bool EnumResNameProc(IntPtr hModule, ResourceTypes lpszType, IntPtr lpszName, IntPtr lParam);
}
