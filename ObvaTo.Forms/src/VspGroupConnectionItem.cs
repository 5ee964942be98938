/*
 * Pairs each connection group type with its display name, combo-box entry and a dedicated settings
 * editor. A static table maps every ConnectionGroupTypeEnum value to the editor class for that
 * type. Each new item looks up its type in that table, creates a fresh editor through its
 * parameterless constructor and links the editor back to itself. The combo entry carries the item
 * as its value, so whichever entry is selected leads straight to its editor and source data.
 */
#region

using System;
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Data;

#endregion

namespace ObvaTo.Forms
{
	internal class VspGroupConnectionItem
	{
		#region Properties

		internal ConnectionGroupTypeEnum Type { get; }
		internal string Name { get; }
		internal ImageComboBoxItem ComboItem { get; }
		internal VspGroupConnectionSettings Editor { get; }
		internal GroupConnectionType GroupType { get; }

		#endregion
		
		#region Fields

		/// <summary>
		/// Filled once by the static constructor before first use and only read afterwards.
		/// </summary>
		private static readonly Dictionary<ConnectionGroupTypeEnum, Type> types;

		#endregion
		
		#region Constructors

		static VspGroupConnectionItem()
		{
			// Index initializers overwrite on a repeated key instead of throwing, so a duplicated
			// enum value would silently keep the last editor type.
			types = new Dictionary<ConnectionGroupTypeEnum, Type> {
				[ConnectionGroupTypeEnum.ASDV] = typeof(VspGroupConnectionSettingsASDV),
				[ConnectionGroupTypeEnum.ASEV] = typeof(VspGroupConnectionSettingsASEV),
				[ConnectionGroupTypeEnum.ASSV] = typeof(VspGroupConnectionSettingsASSV),
				[ConnectionGroupTypeEnum.Bars02Multiport_GPRS] = typeof(VspGroupConnectionSettingsBars02Multiport_GPRS),
				[ConnectionGroupTypeEnum.BitCordSprutNet] = typeof(VspGroupConnectionSettingsBitCordSprutNet),
				[ConnectionGroupTypeEnum.ComPort] = typeof(VspGroupConnectionSettingsComPort),
				[ConnectionGroupTypeEnum.Ebyte] = typeof(VspGroupConnectionSettingsEbyte),
				[ConnectionGroupTypeEnum.Eldis210x_GPRS] = typeof(VspGroupConnectionSettingsEldis210x_GPRS),
				[ConnectionGroupTypeEnum.Eldis310x_GPRS] = typeof(VspGroupConnectionSettingsEldis310x_GPRS),
				[ConnectionGroupTypeEnum.Esco_GPRS] = typeof(VspGroupConnectionSettingsEsco_GPRS),
				[ConnectionGroupTypeEnum.GPRS] = typeof(VspGroupConnectionSettingsGPRS),
				[ConnectionGroupTypeEnum.Internet_TFTP] = typeof(VspGroupConnectionSettingsInternet_TFTP),
				[ConnectionGroupTypeEnum.IOT_Vega_Server] = typeof(VspGroupConnectionSettingsIOT_Vega_Server),
				[ConnectionGroupTypeEnum.iRZ_ATM] = typeof(VspGroupConnectionSettingsiRZ_ATM),
				[ConnectionGroupTypeEnum.Modem] = typeof(VspGroupConnectionSettingsModem),
				[ConnectionGroupTypeEnum.None] = typeof(VspGroupConnectionSettingsNone),
				[ConnectionGroupTypeEnum.OptoPortIEC1107] = typeof(VspGroupConnectionSettingsOptoPortIEC1107),
				[ConnectionGroupTypeEnum.PulsarGPRS] = typeof(VspGroupConnectionSettingsPulsarGPRS),
				[ConnectionGroupTypeEnum.Radio] = typeof(VspGroupConnectionSettingsRadio),
				[ConnectionGroupTypeEnum.Robustel] = typeof(VspGroupConnectionSettingsRobustel),
				[ConnectionGroupTypeEnum.SPD] = typeof(VspGroupConnectionSettingsSPD),
				[ConnectionGroupTypeEnum.TELEOFIS_WRX] = typeof(VspGroupConnectionSettingsTELEOFIS_WRX),
				[ConnectionGroupTypeEnum.Usr_Gprs232_730] = typeof(VspGroupConnectionSettingsUsr_Gprs232_730),
				[ConnectionGroupTypeEnum.Lers_Lite] = typeof(VspGroupConnectionSettingsLers_Lite),
				[ConnectionGroupTypeEnum.Lers_Plus] = typeof(VspGroupConnectionSettingsLers_Plus),
				[ConnectionGroupTypeEnum.LoRa] = typeof(VspGroupConnectionSettingsLoRa),
				[ConnectionGroupTypeEnum.Karat902] = typeof(VspGroupConnectionSettingsKarat902),
				[ConnectionGroupTypeEnum.Eldis1203_GPRS] = typeof(VspGroupConnectionSettingsEldis1203_GPRS),
				[ConnectionGroupTypeEnum.Usb] = typeof(VspGroupConnectionSettingsUsb),
			};
		}

		internal VspGroupConnectionItem(GroupConnectionType groupType)
		{
			Type = groupType.Type;
			// The display name comes from the enum's description, and the combo entry reuses it as
			// its caption.
			Name = groupType.Type.GetDescription();
			// The item itself is the entry's value, so the selected entry resolves back to this
			// object.
			ComboItem = new ImageComboBoxItem(Name, this, groupType.Image);

			// A type value missing from the table makes the indexer throw KeyNotFoundException;
			// the mapped class needs a public parameterless constructor and must derive from
			// VspGroupConnectionSettings.
			Editor = (VspGroupConnectionSettings)Activator.CreateInstance(types[groupType.Type]);
			// The back reference gives the editor access to its owning item and, through it, the
			// group type.
			Editor.GroupConnectionItem = this;

			GroupType = groupType;
		}

		#endregion
	}
}
