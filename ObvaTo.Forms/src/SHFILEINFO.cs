/*
 * Managed layout of the Win32 SHFILEINFO struct filled by SHGetFileInfo. The string fields are
 * fixed-size inline buffers of 260 and 80 characters, which keeps the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace ObvaTo.Forms
{
	// http://www.codeproject.com/Articles/2532/Obtaining-and-managing-file-and-folder-icons-using
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	};

}
