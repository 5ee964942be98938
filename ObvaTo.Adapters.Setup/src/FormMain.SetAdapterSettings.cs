/*
 * Converts adapter settings between the editable settings objects and the raw EEPROM images held
 * by a DialCom. SetAdapterSettings picks the ASSV or ASEV layout by the runtime type of the
 * settings. It deserializes each EEPROM area into its struct, writes the edited values, serializes
 * the structs back into the DialCom and then calls FillEEPOM_CS for each area.
 * SetAdapterSettingsFlashWriteFlags and SetAdapterSettingsMask fill the page map and the signal
 * bit masks inside the kernel struct. The ASSV2 counter step afterwards clears some of those mask
 * bits again, so it has to run after them. GetAdapterSettingsMask is the reverse of
 * SetAdapterSettingsMask, rebuilding the ExternSignals and AbnormalSignals tables from the same
 * bit layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Drivers.ObvaTo3;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain : VspForm
    {
        /// <summary>
        /// Decodes the four kernel signal masks into ExternSignals and the three-plane pBitMask
        /// into AbnormalSignals, using the layout that SetAdapterSettingsMask writes.
        /// </summary>
        private void GetAdapterSettingsMask(DialCom dialCom, AsSettings asSettings, byte maskInv, byte maskSet,
            byte maskClear, byte maskSms, byte[] pBitMask)
        {
            byte mask, mask1, mask2;
            int i, j;
            // m walks one bit per row, so row i reads bit i of each mask; row 4 is skipped below
            // and its cells keep their old values.
            int m = 1;
            for (i = 0; i < 8; i++)
            {
                // Column 0 is 0 when the set bit is off, 2 when it is on, and 1 when it is on and
                // the shared invert bit is also on.
                if (0 < (maskSet & m))
                {
                    asSettings.ExternSignals[i, 0] = 2;
                    if (0 < (maskInv & m))
                        asSettings.ExternSignals[i, 0] = 1;
                }
                else
                    asSettings.ExternSignals[i, 0] = 0;

                // Column 1 uses the opposite coding: 1 when the clear bit is on, and 2 when the
                // invert bit is also on.
                if (0 < (maskClear & m))
                {
                    asSettings.ExternSignals[i, 1] = 1;
                    if (0 < (maskInv & m))
                        asSettings.ExternSignals[i, 1] = 2;
                }
                else
                    asSettings.ExternSignals[i, 1] = 0;

                // Column 2 is a plain 0/1 flag copied from the SMS mask.
                if (0 < (maskSms & m))
                    asSettings.ExternSignals[i, 2] = 1;
                else
                    asSettings.ExternSignals[i, 2] = 0;

                if (i == 3) //пропускаем 4-ю маску
                {
                    // At i == 3 the extra shift and i++, followed by the loop's own shift and
                    // increment, move straight to row 5 with m = 0x20, so bit 0x10 is never read
                    // here; SetAdapterSettingsMask uses that bit for DopBlock.
                    m <<= 1;
                    i++;
                }

                m <<= 1;
            }

            // When the equipment code has no driver entry, AbnormalSignals is left unchanged.
            if (AssvHelper.Drivers.TryGetValue(asSettings.iEquip, out var driverInfo))
            {
                int maskBytes = driverInfo.iEqNumMaskBytes;

                // The byte count is capped at 100, i.e. at most 800 signals per plane.
                if (maskBytes > 100)
                    maskBytes = 100;
                for (i = 0; i < maskBytes; i++)
                {
                    // pBitMask holds three consecutive planes of maskBytes bytes each; plane k
                    // starts at maskBytes * k and feeds column k of AbnormalSignals.
                    mask = new VspSpan<byte>(pBitMask, maskBytes * 0)[i];
                    mask1 = new VspSpan<byte>(pBitMask, maskBytes * 1)[i];
                    mask2 = new VspSpan<byte>(pBitMask, maskBytes * 2)[i];

                    m = 0x01;
                    // Bits are taken least significant first, so bit j of byte i becomes signal i
                    // * 8 + j; byte 2 holding 0x05 sets signals 16 and 18.
                    for (j = 0; j < 8; j++)
                    {
                        if (0 < (mask & m))
                            asSettings.AbnormalSignals[i * 8 + j, 0] = 1;
                        else
                            asSettings.AbnormalSignals[i * 8 + j, 0] = 0;

                        if (0 < (mask1 & m))
                            asSettings.AbnormalSignals[i * 8 + j, 1] = 1;
                        else
                            asSettings.AbnormalSignals[i * 8 + j, 1] = 0;

                        if (0 < (mask2 & m))
                            asSettings.AbnormalSignals[i * 8 + j, 2] = 1;
                        else
                            asSettings.AbnormalSignals[i * 8 + j, 2] = 0;
                        m <<= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Shorthand for code page 866 with a terminating zero, the form used for the text fields
        /// filled below.
        /// </summary>
        internal void CopyStringToBytes(ref byte[] array, string str)
        {
            CopyStringToBytes(ref array, str, 866, true);
        }

        /// <summary>
        /// Encodes str in the given code page and copies as much as fits into the existing array;
        /// bytes after the copied text and terminator keep their previous contents.
        /// </summary>
        internal void CopyStringToBytes(ref byte[] array, string str, int codePage, bool needZeroEnd)
        {
            byte[] strArray;
            int len;

            strArray = StringHelper.ToBytes(str, codePage);
            // With a terminator, one byte is kept free: for an 8-byte array and a 10-byte string,
            // 7 bytes are copied and array[7] becomes 0. Without a terminator, the text is cut at
            // the array length and no zero is written.
            len = Math.Min(strArray.Length, needZeroEnd ? array.Length - 1 : array.Length);

            if (len > 0)
                Array.Copy(strArray, 0, array, 0, len);
            // For "AB" in an 8-byte array, array[2] is set to 0 and bytes 3 to 7 stay as they
            // were.
            if (needZeroEnd && len < array.Length)
                array[len] = 0;
        }

        /// <summary>
        /// Rejects equipment codes 0x30 and 0x38; every other code is accepted.
        /// </summary>
        private bool IsAllowEquipType(AsSettings asSettings)
        {
            if (asSettings.iEquip == 0x30 || asSettings.iEquip == 0x38)
                return false;
            return true;
        }

        /// <summary>
        /// Writes the settings into the DialCom EEPROM buffers. Returns Ok, BadEquipType for a
        /// rejected equipment code, or InternalError when the settings are neither AssvSettings nor
        /// AsevSettings.
        /// </summary>
        private ErrorEnum SetAdapterSettings(DialCom dialCom, AsSettings asSettings, bool needRemoteWriteKernel,
            List<WorkInfoPart> parts)
        {
            if (!IsAllowEquipType(asSettings))
                return ErrorEnum.DialExceptionAdapterBadEquipType;

            AssvSettings assv;
            if ((assv = asSettings as AssvSettings) != null)
            {
                ASSV_EEPROM_DRIVER eDriver;
                ASSV_EEPROM_DRIVER_ASSV20 eDriverAssv2;
                ASSV_EEPROM_KERNEL eKernel;
                ASSV_SYSPAR2 eSyspar2;
                ASSV_COUNTER_DIO_ASSV2 eCounterDioAssv2;
                ASSV_V_ASSV2 eValuesAssv2;
                string str;
                string str2;
                int i;
                byte[] arr;
                int retryTimeout;

                // Every area is read up front, even ones this adapter model does not edit, because
                // all of them are serialized back at the end.
                eDriver = VspCommonHelper.StructFromBytes<ASSV_EEPROM_DRIVER>(dialCom.pEepromDrivArea);
                eDriverAssv2 = VspCommonHelper.StructFromBytes<ASSV_EEPROM_DRIVER_ASSV20>(
                    dialCom.pEepromDrivAreaAssv20);
                eKernel = VspCommonHelper.StructFromBytes<ASSV_EEPROM_KERNEL>(dialCom.pEepromKernArea);
                eSyspar2 = VspCommonHelper.StructFromBytes<ASSV_SYSPAR2>(dialCom.pEeprom2DopArea);
                eCounterDioAssv2 =
                    VspCommonHelper.StructFromBytes<ASSV_COUNTER_DIO_ASSV2>(dialCom.pEepromCounterArea);
                eValuesAssv2 = VspCommonHelper.StructFromBytes<ASSV_V_ASSV2>(
                    dialCom.pEepromCounterCurrentValueArea);

                // ASSV2 adapters keep driver parameters in the ASSV20 layout, with speed and retry
                // as signed bytes and the protocol in DrvPar. Other adapters use DrvPar and
                // DrvPar2 of the plain layout.
                if (AssvHelper.HasAssv2(assv.AdapterType))
                {
                    eDriverAssv2.DrvPar.DrvSpeed = (sbyte)assv.iSpeed;
                    eDriverAssv2.DrvPar.RetryNum = (sbyte)assv.iRetry;
                    // A protocol outside 0..255 is stored as 0 rather than truncated, so 300
                    // becomes 0, not 44.
                    eDriverAssv2.DrvPar.PrtclDrvType = (byte)(0 <= assv.iProtocol && assv.iProtocol <= 0xff
                        ? assv.iProtocol
                        : 0);
                    CopyStringToBytes(ref eDriverAssv2.DrvPar.DevAddress, assv.sDevAddress);
                    CopyStringToBytes(ref eDriverAssv2.DrvPar.DevPassword, assv.sDevPassword);
                }
                else
                {
                    eDriver.DrvPar.DrvSpeed = (byte)assv.iSpeed;
                    eDriver.DrvPar.RetryNum = (byte)assv.iRetry;
                    eDriver.DrvPar2.PrtclDrvType = (byte)(0 <= assv.iProtocol && assv.iProtocol <= 0xff
                        ? assv.iProtocol
                        : 0);
                    CopyStringToBytes(ref eDriver.DrvPar2.DevAddress, assv.sDevAddress);
                    CopyStringToBytes(ref eDriver.DrvPar2.DevPassword, assv.sDevPassword);
                }

                eKernel.SysSts.SysFail = (sbyte)assv.iSysFail;
                eKernel.SysSts.SysFailExt = (sbyte)assv.iSysFailExt;
                CopyStringToBytes(ref eKernel.SysPar.IdentStr, assv.AdapterIdentification);
                CopyStringToBytes(ref eKernel.SysPar.PassCtrl, assv.AdapterPassword);
                eKernel.SysPar.IncomeCall = (sbyte)assv.CommunicationType;
                eKernel.SysPar.CheckPeriod = (byte)assv.iPollPeriod;
                eKernel.SysPar.TTDate = (sbyte)assv.TaskDate;
                eKernel.SysPar.TTStart.hh = (sbyte)assv.TaskConnectFirst.Hours;
                eKernel.SysPar.TTStart.mn = (sbyte)assv.TaskConnectFirst.Minutes;
                eKernel.SysPar.TTPeriod.hh = (sbyte)assv.TaskConnectPeriod.Hours;
                eKernel.SysPar.TTPeriod.mn = (sbyte)assv.TaskConnectPeriod.Minutes;
                eKernel.SysPar.StopOnSuccess = (sbyte)(assv.TaskStopOnSuccess ? 1 : 0);
                eKernel.SysPar.TTWindowBeg.hh = (sbyte)assv.TaskAllowStart.Hours;
                eKernel.SysPar.TTWindowBeg.mn = (sbyte)assv.TaskAllowStart.Minutes;
                eKernel.SysPar.TTWindowEnd.hh = (sbyte)assv.TaskAllowEnd.Hours;
                eKernel.SysPar.TTWindowEnd.mn = (sbyte)assv.TaskAllowEnd.Minutes;
                // The SMS, APN, account and PIN fields for the first SIM pass through
                // TransformQuotes before encoding, as the server address does below.
                CopyStringToBytes(ref eKernel.SysPar.PhoneSms, TransformQuotes(assv.sSMSPhone, true));
                CopyStringToBytes(ref eKernel.SysPar.APN, TransformQuotes(assv.sOperName1, true));
                CopyStringToBytes(ref eKernel.SysPar.UserName, TransformQuotes(assv.sAbonName1, true));
                CopyStringToBytes(ref eKernel.SysPar.PassWord, TransformQuotes(assv.sAbonPsw1, true));
                CopyStringToBytes(ref eKernel.SysPar.CenterSms, TransformQuotes(assv.sSMSCPhone1, true));
                CopyStringToBytes(ref eKernel.SysPar.PinCode, TransformQuotes(assv.Pin1, true));
                // The second-SIM fields live in the SYSPAR2 area and are written only for adapter
                // types accepted by HasAnyNewAdapter; for other types that area is written back as
                // read.
                if (AssvHelper.HasAnyNewAdapter(assv.AdapterType))
                {
                    eSyspar2.EnableSim2 = (sbyte)(assv.EnableSim2 ? 1 : 0);
                    eSyspar2.AdapterMode = (byte)assv.AdapterMode;
                    eSyspar2.DioMode = (byte)assv.DioMode;
                    CopyStringToBytes(ref eSyspar2.APN2, TransformQuotes(assv.sOperName2, true));
                    CopyStringToBytes(ref eSyspar2.UserName2, TransformQuotes(assv.sAbonName2, true));
                    CopyStringToBytes(ref eSyspar2.PassWord2, TransformQuotes(assv.sAbonPsw2, true));
                    CopyStringToBytes(ref eSyspar2.CenterSms2, TransformQuotes(assv.sSMSCPhone2, true));
                    CopyStringToBytes(ref eSyspar2.PinCode2, TransformQuotes(assv.Pin2, true));
                }

                // The server address is split across two places: the first 18 characters go into
                // ServIP and the rest into the ServIP2/reserv1/cs3 block. A 25-character value
                // gives 18 + 7.
                str = assv.ServIP;
                str = TransformQuotes(str, true);
                if (str.Length - 18 > 0)
                {
                    str2 = Sp3DriverHelper.Left(str, 18);
                    str = Sp3DriverHelper.Right(str, str.Length - 18);
                }
                else
                {
                    str2 = str;
                    str = "";
                }

                // Characters are converted one by one; a full 18-character head leaves no room for
                // a terminating zero and is stored without one.
                for (i = 0; i < str2.Length; i++)
                    eKernel.SysPar.ServIP[i] = StringHelper.ToByteDos(str2[i]);
                if (i < 18)
                    eKernel.SysPar.ServIP[i] = 0;

                // The overflow buffer spans ServIP2 and reserv1 plus two checksum bytes. At most
                // arr.Length - 3 characters are copied, so the zero after the text always lands
                // before the checksum; an empty remainder still gets a zero and a checksum.
                arr = new byte[eKernel.SysPar.ServIP2.Length + eKernel.SysPar.reserv1.Length + 2];
                for (i = 0; i < str.Length && i < arr.Length - 3; i++)
                    arr[i] = StringHelper.ToByteDos(str[i]);

                arr[i] = 0;
                // The two checksum bytes are computed over everything before them, and the buffer
                // is then cut back into ServIP2, reserv1 and cs3 in that order.
                byte[] checksum = Protocols.SpData.GetSum(ref arr, 0, arr.Length - 2);
                Array.Copy(checksum, 0, arr, arr.Length - 2, 2);
                Array.Copy(arr, 0, eKernel.SysPar.ServIP2, 0, eKernel.SysPar.ServIP2.Length);
                Array.Copy(arr, eKernel.SysPar.ServIP2.Length, eKernel.SysPar.reserv1, 0, eKernel.SysPar.reserv1.Length);
                Array.Copy(arr, eKernel.SysPar.ServIP2.Length + eKernel.SysPar.reserv1.Length, eKernel.SysPar.cs3, 0, 2);

                // The port is stored as decimal text, not as a number.
                CopyStringToBytes(ref eKernel.SysPar.ServPort, assv.ServerPort.ToString());

                // Retry timeouts outside 0..60 fall back to 1.
                retryTimeout = (0 <= assv.RetryTimeout && assv.RetryTimeout <= 60) ? assv.RetryTimeout : 1;
                eKernel.SysPar.iPaus = (sbyte)retryTimeout;
                eKernel.SysPar.cControl = (byte)assv.Control;
                eKernel.SysPar.FiltrRS485 = (byte)assv.Options;
                // AbonentTime is scaled by 600 before storage, so a setting of 2 is stored as
                // 1200.
                eKernel.SysPar.AbonentTime = (short)(assv.AbonentTime * 60 * 10);
                // Exactly three abonent slots are written, so Abonents must hold at least three
                // entries. A null IP address is stored as empty text.
                for (i = 0; i < 3; i++)
                {
                    str = assv.Abonents[i].IPAddress != null ? assv.Abonents[i].IPAddress.ToString() : "";
                    CopyStringToBytes(ref eKernel.SysPar.Abonents[i].AbonentIP, TransformQuotes(str, true));
                    CopyStringToBytes(ref eKernel.SysPar.Abonents[i].CallingNumber,
                        TransformQuotes(assv.Abonents[i].PhoneNumber, true));
                    CopyStringToBytes(ref eKernel.SysPar.Abonents[i].AbonentPort,
                        assv.Abonents[i].Port.ToString());
                }

                // The kernel checksum bytes are cleared before serialization; FillEEPOM_CS runs
                // only after every struct has been written back.
                eKernel.SysPar.cs2[0] = 0;
                eKernel.SysPar.cs2[1] = 0;


                // The flash page map and signal masks are written into the kernel struct in place
                // through ref. The bit-mask planes go to whichever driver layout matches the
                // adapter type.
                SetAdapterSettingsFlashWriteFlags(asSettings, needRemoteWriteKernel, parts,
                    ref eKernel.SysPar.MapMask);

                if (AssvHelper.HasAssv2(asSettings.AdapterType))
                    SetAdapterSettingsMask(asSettings, needRemoteWriteKernel, ref eKernel.SysPar.RemoteWriteFlag,
                        ref eKernel.SysPar.MaskInv, ref eKernel.SysPar.MaskSet, ref eKernel.SysPar.MaskClear,
                        ref eKernel.SysPar.MaskSms, eDriverAssv2.pBitMask);
                else
                    SetAdapterSettingsMask(asSettings, needRemoteWriteKernel, ref eKernel.SysPar.RemoteWriteFlag,
                        ref eKernel.SysPar.MaskInv, ref eKernel.SysPar.MaskSet, ref eKernel.SysPar.MaskClear,
                        ref eKernel.SysPar.MaskSms,
                        eDriver.pBitMask);

                // Counter setup runs after SetAdapterSettingsMask because it clears mask bits that
                // call has just set.
                if (AssvHelper.HasAssv2(assv.AdapterType))
                {
                    eCounterDioAssv2.MaskImpulsCounterMode = 0;
                    for (i = 0; i < 4; i++)
                    {
                        // Each start value is split into whole and fractional parts: 12.75 gives
                        // iValue 12 and fValue 0.75.
                        eCounterDioAssv2.InitialValueV[i].iValue = (uint) assv.m_startValue[i];
                        eCounterDioAssv2.InitialValueV[i].fValue = (float) (assv.m_startValue[i] -
                                                                            (uint) assv.m_startValue[i]);
                        eCounterDioAssv2.B[i] = assv.m_impulseWeght[i];
                        eCounterDioAssv2.Unit[i] = (byte) assv.m_Unit[i];
                        // The low nibble holds counter-enabled flags and the high nibble holds
                        // initial-value flags. Counters 0 and 2 on, with an initial value for
                        // counter 1, give 0x05 | 0x20 = 0x25.
                        eCounterDioAssv2.MaskImpulsCounterMode |= (assv.m_CounterOn[i] ? 1 : 0) << i;
                        eCounterDioAssv2.MaskImpulsCounterMode |= (assv.m_initValue[i] ? 1 : 0) << (4 + i);
                        // An enabled counter takes its input line out of all four external-signal
                        // masks, overriding what SetAdapterSettingsMask wrote for that bit.
                        if (assv.m_CounterOn[i])
                        {
                            eKernel.SysPar.MaskInv &= (byte) ~(1 << i);
                            eKernel.SysPar.MaskSet &= (byte) ~(1 << i);
                            eKernel.SysPar.MaskClear &= (byte) ~(1 << i);
                            eKernel.SysPar.MaskSms &= (byte) ~(1 << i);
                        }
                    }
                }


                // Both driver layouts are written back whichever one was edited; the other returns
                // as read.
                dialCom.pEepromKernArea = VspCommonHelper.StructToBytes<ASSV_EEPROM_KERNEL>(eKernel);
                dialCom.pEepromDrivArea = VspCommonHelper.StructToBytes<ASSV_EEPROM_DRIVER>(eDriver);
                dialCom.pEepromDrivAreaAssv20 =
                    VspCommonHelper.StructToBytes<ASSV_EEPROM_DRIVER_ASSV20>(eDriverAssv2);
                dialCom.pEeprom2DopArea = VspCommonHelper.StructToBytes<ASSV_SYSPAR2>(eSyspar2);
                dialCom.pEepromCounterArea =
                    VspCommonHelper.StructToBytes<ASSV_COUNTER_DIO_ASSV2>(eCounterDioAssv2);
                dialCom.pEepromCounterCurrentValueArea = VspCommonHelper.StructToBytes<ASSV_V_ASSV2>(eValuesAssv2);

                // Checksums for areas 0 to 3 are filled only after every buffer holds its final
                // bytes.
                FillEEPOM_CS(dialCom, 0);
                FillEEPOM_CS(dialCom, 1);
                FillEEPOM_CS(dialCom, 2);
                FillEEPOM_CS(dialCom, 3);
                return ErrorEnum.Ok;
            }

            AsevSettings asev;
            // ASEV adapters have only a driver area and a kernel area, stored back and checksummed
            // as areas 100 and 101.
            if ((asev = asSettings as AsevSettings) != null)
            {
                ASEV_EEPROM_DRIVER eDriver = VspCommonHelper.StructFromBytes<ASEV_EEPROM_DRIVER>(dialCom.pEepromDrivArea);
                ASEV_EEPROM_KERNEL eKernel = VspCommonHelper.StructFromBytes<ASEV_EEPROM_KERNEL>(dialCom.pEepromKernArea);

                // The protocol follows the same 0..255 rule as the ASSV path.
                eDriver.DrvPar.DrvSpeed = (byte) asev.iSpeed;
                eDriver.DrvPar.RetryNum = (byte) asev.iRetry;
                eDriver.DrvPar2.PrtclDrvType = (byte) ((0 <= asev.iProtocol && asev.iProtocol <= 0xff)
                    ? asev.iProtocol
                    : 0);
                CopyStringToBytes(ref eDriver.DrvPar2.DevAddress, asev.sDevAddress);
                CopyStringToBytes(ref eDriver.DrvPar2.DevPassword, asev.sDevPassword);

                eKernel.SysPar.CheckPeriod = (byte)asev.iPollPeriod;
                eKernel.SysSts.SysFail = (sbyte)asev.iSysFail;
                eKernel.SysSts.SysFailExt = (sbyte)asev.iSysFailExt;
                CopyStringToBytes(ref eKernel.SysPar.IdentStr, asev.AdapterIdentification);
                CopyStringToBytes(ref eKernel.SysPar.PassCtrl, asev.AdapterPassword);
                eKernel.SysPar.TTDate = (sbyte)asev.TaskDate;
                eKernel.SysPar.TTStart.hh = (sbyte)asev.TaskConnectFirst.Hours;
                eKernel.SysPar.TTStart.mn = (sbyte)asev.TaskConnectFirst.Minutes;
                eKernel.SysPar.TTPeriod.hh = (sbyte)asev.TaskConnectPeriod.Hours;
                eKernel.SysPar.TTPeriod.mn = (sbyte)asev.TaskConnectPeriod.Minutes;
                eKernel.SysPar.TTWindowBeg.hh = (sbyte)asev.TaskAllowStart.Hours;
                eKernel.SysPar.TTWindowBeg.mn = (sbyte)asev.TaskAllowStart.Minutes;
                eKernel.SysPar.TTWindowEnd.hh = (sbyte)asev.TaskAllowEnd.Hours;
                eKernel.SysPar.TTWindowEnd.mn = (sbyte)asev.TaskAllowEnd.Minutes;
                eKernel.SysPar.StopOnSuccess = (sbyte)(asev.TaskStopOnSuccess ? 1 : 0);

                eKernel.SysPar.InterfaceType = (sbyte)asev.CommunicationType;
                // Ethernet fills the network fields. Any other type fills the modem fields and
                // leaves the IP fields as read.
                if (asev.CommunicationType == AsevCommunicationTypeEnum.Ethernet)
                {
                    // Addresses go through GetAddressBytesSafe, except the server address. It is
                    // parsed with IPAddress.Parse and so throws on text that is not a valid
                    // address.
                    eKernel.SysPar.SelfIP = VspCommonHelper.GetAddressBytesSafe(asev.SelfIP);
                    eKernel.SysPar.SelfMask = VspCommonHelper.GetAddressBytesSafe(asev.SelfMask);
                    eKernel.SysPar.GateIP = VspCommonHelper.GetAddressBytesSafe(asev.GateIP);
                    eKernel.SysPar.SelfPort = (ushort)(asev.SelfPort);
                    eKernel.SysPar.ServIP = VspCommonHelper.GetAddressBytesSafe(IPAddress.Parse(asev.ServIP));
                    eKernel.SysPar.ServPort = (ushort)(asev.ServerPort);
                    // The same scaling by 600 as in the ASSV path.
                    eKernel.SysPar.AbonentTime = (short) (asev.AbonentTime * 60 * 10);
                    eKernel.SysPar.AbonentLimit = (byte)(asev.AbonentLimit ? 1 : 0);
                    // Missing abonent entries are stored as IPAddress.Any, so here the list may
                    // hold fewer than three entries.
                    eKernel.SysPar.Abonent1 = 0 < asev.Abonents.Count
                        ? VspCommonHelper.GetAddressBytesSafe(asev.Abonents[0].IPAddress)
                        : IPAddress.Any.GetAddressBytes();
                    eKernel.SysPar.Abonent2 = 1 < asev.Abonents.Count
                        ? VspCommonHelper.GetAddressBytesSafe(asev.Abonents[1].IPAddress)
                        : IPAddress.Any.GetAddressBytes();
                    eKernel.SysPar.Abonent3 = 2 < asev.Abonents.Count
                        ? VspCommonHelper.GetAddressBytesSafe(asev.Abonents[2].IPAddress)
                        : IPAddress.Any.GetAddressBytes();
                }
                else
                {
                    eKernel.SysPar.ModemType = (byte) (asev.ModemType == AsevModemTypeEnum.Radio ? 1 : 0);
                    eKernel.SysPar.Speed = (byte) asev.ModemSpeed;
                    eKernel.SysPar.TransmitDelay = (byte) asev.TransmitDelay;
                    eKernel.SysPar.AutoAnswer = (byte) asev.AutoAnswer;
                }

                // The retry timeout is clamped the same way: values outside 0..60 become 1.
                int val = 0 <= asev.RetryTimeout && asev.RetryTimeout <= 60 ? asev.RetryTimeout : 1;
                eKernel.SysPar.RetryTimeout = (byte) val;
                eKernel.SysPar.Control = (byte) asev.Control;
                eKernel.SysPar.FiltrRS485 = (byte) asev.Options;
                eKernel.SysPar.TcpLog = (byte) (asev.TcpLog ? 1 : 0);
                eKernel.SysPar.cs2[0] = 0;
                eKernel.SysPar.cs2[1] = 0;

                // There is a single driver layout here, so its pBitMask always receives the
                // abnormal-signal planes.
                SetAdapterSettingsFlashWriteFlags(asSettings, needRemoteWriteKernel, parts, ref eKernel.SysPar.MapMask);
                SetAdapterSettingsMask(asSettings, needRemoteWriteKernel, ref eKernel.SysPar.RemoteWriteFlag,
                    ref eKernel.SysPar.MaskInv, ref eKernel.SysPar.MaskSet, ref eKernel.SysPar.MaskClear,
                    ref eKernel.SysPar.MaskSms, eDriver.pBitMask);

                dialCom.pEepromKernArea = VspCommonHelper.StructToBytes(eKernel);
                dialCom.pEepromDrivArea = VspCommonHelper.StructToBytes(eDriver);

                FillEEPOM_CS(dialCom, 100);
                FillEEPOM_CS(dialCom, 101);
                return ErrorEnum.Ok;
            }

            return ErrorEnum.DialExceptionInternalError;
        }

        /// <summary>
        /// Builds a 64-byte bitmap with one bit per 128-byte flash page, 512 pages in all, marking
        /// the pages touched by parts stored in flash.
        /// </summary>
        private void SetAdapterSettingsFlashWriteFlags(AsSettings asSettings, bool needRemoteWriteKernel,
            List<WorkInfoPart> parts, ref byte[] mapMask)
        {
            int i;
            // The map is cleared first, so an early return leaves no stale bits from the area as
            // read.
            for (i = 0; i < 64; i++)
                mapMask[i] = 0;

            // обнуляем маску записи во флеш, если не записываем ядро
            // или не задан список блоков для записи
            if (!needRemoteWriteKernel || parts == null) 
                return;
            // ищем блоки, которые записываются во флеш
            foreach (var part in parts.Where(c => c.Store == MemoryStoreEnum.Flash))
            {
                // The end offset is exclusive, so the last page comes from endOffset - 1. Offset
                // 200 with Length 100 covers bytes 200..299, i.e. pages 1 and 2, which sets
                // mapMask[0] to 0x06.
                int beginOffset = part.Offset;
                int endOffset = part.Offset + part.Length;
                int beginPage = beginOffset / 128;
                int endPage = (endOffset - 1) / 128;
                byte value;
                int tempPage;
                // Each part scans all 512 page bits and ORs in its range, so overlapping parts
                // merge; pages past 511 cannot be marked.
                for (i = 0; i < 64; i++)
                {
                    value = 0x01;
                    for (int j = 0; j < 8; j++)
                    {
                        tempPage = i * 8 + j;
                        if (tempPage >= beginPage && tempPage <= endPage)
                            mapMask[i] |= value;
                        value <<= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of GetAdapterSettingsMask: packs ExternSignals into four byte masks, sets the
        /// remote-write marker, and packs AbnormalSignals into the three planes of pBitMask.
        /// </summary>
        private void SetAdapterSettingsMask(AsSettings asSettings, bool needRemoteWriteKernel,
            ref byte RemoutWriteFlag,
            ref byte MaskInv, ref byte MaskSet, ref byte MaskClear, ref byte MaskSms, byte[] pBitMask)
        {
            int i, j;
            int m = 0x01;

            // All four masks are rebuilt from zero, so nothing from the previous kernel values
            // survives.
            MaskInv = MaskSet = MaskClear = MaskSms = 0x00;
            for (i = 0; i < 8; i++)
            {
                for (j = 0; j < 3; j++)
                {
                    // Any nonzero cell sets that row's bit. For row 2 with cells {1, 0, 1},
                    // MaskSet, MaskInv and MaskSms each get 0x04.
                    if (asSettings.ExternSignals[i, j] != 0x00)
                    {
                        if (j == 0)
                        {
                            MaskSet |= (byte) m;
                            // The invert bit is written only for rows 0 to 3, from a 1 in column 0
                            // or a 2 in column 1.
                            if (asSettings.ExternSignals[i, 0] == 1 && i <= 3)
                                MaskInv |= (byte) m;
                        }
                        else if (j == 1)
                        {
                            MaskClear |= (byte) m;
                            if (asSettings.ExternSignals[i, 1] == 2 && i <= 3)
                                MaskInv |= (byte) m;
                        }
                        else
                            MaskSms |= (byte) m;
                    }
                }

                if (i == 3) //пропускаем 4-ю маску
                {
                    m <<= 1;
                    i++;
                }

                m <<= 1;
            }

            // The flag is 0xAA only when needRemoteWriteKernel is true.
            if (needRemoteWriteKernel)
                RemoutWriteFlag = 0xAA;
            else
            {
                // Otherwise the current millisecond, cut to a byte, is used and moved off 0xAA.
                // Millisecond 426 gives 170 (0xAA), which is stored as 0xAB.
                RemoutWriteFlag = (byte) DateTime.Now.Millisecond;
                if (RemoutWriteFlag == 0xAA)
                    RemoutWriteFlag++;
            }

            // DopBlock uses bit 0x10, the bit the row loop never assigns, so the two cannot
            // collide.
            if (asSettings.DopBlock)
                MaskSet |= 0x10;

            // Without a driver entry for the equipment code, pBitMask is left as it was.
            if (AssvHelper.Drivers.TryGetValue(asSettings.iEquip, out var driverInfo))
            {
                int eqNumSign = driverInfo.iEqNumAbnLines;
                int maskBytes = driverInfo.iEqNumMaskBytes;
                
                // The whole buffer is zeroed first, so bits beyond iEqNumAbnLines stay clear.
                VspCommonHelper.Fill(pBitMask, (byte) 0);
                
                // Three cursors start at the three planes, each maskBytes long. Column 0 goes to
                // the first plane, column 1 to the second and column 2 to the third.
                var b0Span = new VspSpan<byte>(pBitMask);
                var b1Span = new VspSpan<byte>(b0Span.Array, maskBytes);
                var b2Span = new VspSpan<byte>(b0Span.Array, maskBytes * 2);

                byte b1 = 0, b2 = 0, b3 = 0;

                m = 0x01;
                for (i = 0; i < eqNumSign; i++)
                {
                    if (asSettings.AbnormalSignals[i, 0] != 0x00)
                        b3 |= (byte) m;
                    if (asSettings.AbnormalSignals[i, 1] != 0x00)
                        b1 |= (byte) m;
                    if (asSettings.AbnormalSignals[i, 2] != 0x00)
                        b2 |= (byte) m;
                    // m is masked to a byte, so after the eighth signal it becomes 0. That flushes
                    // the three collected bytes and advances each cursor by one.
                    m <<= 1;
                    m &= 0xff;
                    if (m == 0)
                    {
                        b0Span[0] = b3;
                        b0Span.Offset++;
                        b1Span[0] = b1;
                        b1Span.Offset++;
                        b2Span[0] = b2;
                        b2Span.Offset++;
                        b3 = b2 = b1 = 0;
                        m = 0x01;
                    }
                }

                // A partial last byte is flushed here. With 10 signals, the loop flushes one byte
                // at signal 8 and ends with m = 0x04, and this writes bits 0 and 1 of the second
                // byte. When the count is a multiple of 8, m is 0x01 and nothing more is written.
                if (m != 0x01)
                {
                    b0Span[0] = b3;
                    b1Span[0] = b1;
                    b2Span[0] = b2;
                }
            }
        }
    }
}
