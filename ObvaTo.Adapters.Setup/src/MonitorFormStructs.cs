/*
 * Declares fixed-size marshaling layouts for the ASSV family, including a 2.0 variant, and for the
 * ASEV family. Each struct maps a block of bytes to named fields using sequential layout and
 * inline arrays of fixed length, so the marshaler can convert it to and from a raw byte buffer.
 * Kernel structs pair a status block with a parameter block. Driver structs pair driver parameters
 * with a bit mask. The size of an outer struct is the sum of its nested parts plus any alignment
 * padding.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObvaTo.Adapters.Setup
{
	#region ASSV structs
	/// <summary>
	/// Neither wrapper declares a layout, but both members use Pack=1, so the status block comes
	/// first and the parameters follow directly after it.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASSV_EEPROM_KERNEL
	{
		internal ASSV_SYSSTS SysSts;
		internal ASSV_SYSPAR SysPar;
	}

	/// <summary>
	/// 2 + 213 + 41 = 256 bytes; every field is byte-sized, so no padding is added.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASSV_EEPROM_DRIVER
	{
		internal ASSV_DRVPAR DrvPar;
		/// <summary>
		/// The bit mask is stored inline as exactly 213 bytes after the 2-byte DrvPar, so DrvPar2
		/// begins at offset 215.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=213)]
		internal byte[] pBitMask;
		internal ASSV_DRVPAR2 DrvPar2;
	}

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASSV_DRVPAR
	{
		internal byte DrvSpeed;
		internal byte RetryNum;
	}

	/// <summary>
	/// 16 + 1 + 4 + 20 = 41 bytes, all byte-sized: PrtclDrvType sits at offset 16, unused at 17 to
	/// 20, and DevPassword at 21 to 40.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASSV_DRVPAR2
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
		internal byte[] DevAddress;
		internal byte PrtclDrvType;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] unused;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
		internal byte[] DevPassword;
	}

	//struct for ASSV2.0
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASSV_EEPROM_DRIVER_ASSV20
	{
		/// <summary>
		/// The 128-byte parameter block is followed by a 384-byte mask, giving 512 bytes. The
		/// layout differs from ASSV_EEPROM_DRIVER, so one cannot be read as the other.
		/// </summary>
		internal ASSV_DRVPAR_ASSV20 DrvPar;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=384)]
		internal byte[] pBitMask;
	}

	/// <summary>
	/// 1 + 1 + 1 + 16 + 20 + 89 = 128 bytes. Unlike ASSV_DRVPAR, DrvSpeed and RetryNum are signed,
	/// and PrtclDrvType, DevAddress and DevPassword share this one block.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASSV_DRVPAR_ASSV20
	{
		internal sbyte DrvSpeed;
		internal sbyte RetryNum;
		internal byte PrtclDrvType;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
		internal byte[] DevAddress;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
		internal byte[] DevPassword;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=89)]
		internal byte[] unused;
	}

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASSV_ALLOWED_ABONENT
	{
		/// <summary>
		/// 16 + 18 + 6 = 40 bytes of byte arrays, so the number, IP and port are all held as raw
		/// bytes rather than numeric fields.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
		internal byte[] CallingNumber;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=18)]
		internal byte[] AbonentIP;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
		internal byte[] AbonentPort;
	}

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct ASSV_INT_FLOAT
	{
		/// <summary>
		/// With Pack=1 the struct is 8 bytes: iValue at offset 0, fValue at offset 4.
		/// </summary>
		internal UInt32 iValue;
		internal float fValue;
	}

	/// <summary>
	/// With Pack=1 the size is 16 + 32 + 4 + 4 + 2 = 58 bytes. Default packing would pad the end to
	/// 60 to keep the 4-byte fields aligned.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct ASSV_COUNTER_DIO_ASSV2
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal float[] B;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal ASSV_INT_FLOAT[] InitialValueV;
		internal int MaskImpulsCounterMode;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] Unit;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
		internal byte[] cs;
	}
	#endregion

	#region ASEV structs
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASEV_EEPROM_KERNEL
	{
		internal ASEV_SYSSTS SysSts;
		internal ASEV_SYSPAR SysPar;
	}

	/// <summary>
	/// 7 + 1 + 15 + 1 + 6 + 226 = 256 bytes, all byte-sized, so each offset is a running sum:
	/// NumberImei starts at 8, FlagVer at 23, NumberVer at 24 and reserv at 30.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASEV_SYSSTS
	{
		internal sbyte Mode;
		internal sbyte JobKey;
		internal sbyte SysFail;
		internal sbyte SysFailExt;
		internal sbyte JobKeyCopy;
		internal sbyte SmsSts;
		internal sbyte SmsStsCopy;
		internal byte FlagImei;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
		internal byte[] NumberImei;
		internal byte FlagVer;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
		internal byte[] NumberVer;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=226)]
		internal byte[] reserv;
	}

	/// <summary>
	/// No Pack is given, so default marshaling aligns SelfPort, ServPort, AbonentTime and iBlock to
	/// 2-byte boundaries. Padding can therefore sit before any of them, and offsets cannot be found
	/// just by adding up field sizes.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASEV_SYSPAR
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=9)]
		internal byte[] IdentStr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=7)]
		internal byte[] PassCtrl;
		internal sbyte InterfaceType;
		internal byte CheckPeriod;
		internal byte MaskInv;
		internal byte MaskSet;
		internal byte MaskClear;
		internal byte MaskSms;
		internal sbyte TTDate;
		internal TIME TTStart;
		internal TIME TTPeriod;
		internal sbyte StopOnSuccess;
		internal TIME TTWindowBeg;
		internal TIME TTWindowEnd;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] SelfIP;
		internal UInt16 SelfPort;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] SelfMask;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] ServIP;
		internal UInt16 ServPort;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] GateIP;
		internal Int16 AbonentTime;
		internal byte AbonentLimit;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] Abonent1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] Abonent2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] Abonent3;
		internal byte ModemType;
		internal byte Speed;
		internal byte TransmitDelay;
		internal byte AutoAnswer;
		internal byte RetryTimeout;
		internal byte TcpLog;
		internal byte FiltrRS485;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=7)]
		internal byte[] Reserv2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
		internal byte[] cs;
		internal byte Control;
		internal Int16 iBlock;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=231)]
		internal byte[] reserv;
		internal byte RemoteWriteFlag;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=64)]
		internal byte[] MapMask;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
		internal byte[] cs2;
	}

	/// <summary>
	/// Same shape and size as ASSV_EEPROM_DRIVER: 2 + 213 + 41 = 256 bytes, with DrvPar2 at offset
	/// 215.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASEV_EEPROM_DRIVER
	{
		internal ASEV_DRVPAR DrvPar;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=213)]
		internal byte[] pBitMask;
		internal ASEV_DRVPAR2 DrvPar2;
	}

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASEV_DRVPAR
	{
		internal byte DrvSpeed;
		internal byte RetryNum;
	}

	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ASEV_DRVPAR2
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
		internal byte[] DevAddress;
		internal byte PrtclDrvType;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] unused;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
		internal byte[] DevPassword;
	}

	/// <summary>
	/// 20 + 4 + 4 = 28 bytes. Port lands at offset 24, which is already 4-aligned, so default
	/// marshaling adds no padding. Unlike ASSV_ALLOWED_ABONENT, the address is 4 raw bytes and the
	/// port is a 32-bit integer.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	internal struct ALLOWED_ABONENT_MYDATA
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
		internal byte[] PhoneNumber;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		internal byte[] IPAddress;
		internal Int32 Port;
	}
	#endregion
}
