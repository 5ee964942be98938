/*
 * Pairs a radio check box and a lookup combo with one driver's list entry, extended header and
 * properties, and resolves the driver's effective type and version, taking the header's extended
 * values only when the list entry has type 250 with version 255.
 */
using ObvaTo;
using ObvaTo.Drivers;
using ObvaTo.Forms;
using DevExpress.XtraEditors.Controls;
using System.Reflection.Emit;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using static ObvaTo.DriversModule;

namespace ObvaTo.Adapters.Asdv
{
	class DriverItem
	{
		internal CheckEdit Radio;
		internal LookUpEdit Combo;

		internal DRV_PROPERTY Properties;

		internal DRV_LIST? DeviceDriverInfo;
		internal DRV_LIST_NEW? DeviceDriverHeader;
		internal DRV_PROPERTY? DeviceProperties;

		internal DriverItem(CheckEdit radio, LookUpEdit combo)
		{
			this.Radio = radio;
			this.Combo = combo;
		}

		internal static bool IsLookAtDriverTypeEx(in DRV_LIST driverInfo)
			=> driverInfo.DrvType == 250 && driverInfo.DrvVersion == 255;

		internal static int GetRealDriverType(in DRV_LIST driverInfo, in DRV_LIST_NEW? driverHeader)
		{
			// Falls back to the list entry when the header is missing or its DrvTypeEx is 0xFFFF;
			// for example, list type 250, version 255 with DrvTypeEx 12 returns 12.
			if (!IsLookAtDriverTypeEx(driverInfo) || driverHeader == null || driverHeader.Value.DrvTypeEx == 0xFFFF)
				return driverInfo.DrvType;

			return driverHeader.Value.DrvTypeEx;
		}

		internal static int GetRealDriverVersion(in DRV_LIST driverInfo, in DRV_LIST_NEW? driverHeader)
		{
			// Uses the same test as GetRealDriverType, keyed on DrvTypeEx rather than
			// DrvVersionEx, so type and version always come from the same source.
			if (!IsLookAtDriverTypeEx(driverInfo) || driverHeader == null || driverHeader.Value.DrvTypeEx == 0xFFFF)
				return driverInfo.DrvVersion;

			return driverHeader.Value.DrvVersionEx;
		}
	} 
}
