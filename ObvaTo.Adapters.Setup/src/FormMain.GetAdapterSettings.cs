/*
 * Reads an adapter's configuration out of the raw memory areas held in a DialCom and turns it into
 * an AssvSettings or AsevSettings object. It also adjusts the adapter event table when
 * checkDopBlock is ticked. GetAdapterSettings picks a branch from the model's adapter type and
 * maps each stored area onto its struct. It then checks the kernel area's checksum and fills the
 * settings field by field, using TransformQuotes to strip double quotes from text fields. The
 * event-table handler wraps its edits in the table's load-data bracket and in the form's
 * BeginUpdateTabEvents/EndUpdateTabEvents pair.
 */
using System;
using System.Linq;
using System.Data;
using System.Runtime.InteropServices;
using System.Net;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Drivers;
using DevExpress.XtraEditors;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain : VspForm
    {
        /* Фиксация событий из формы - начало */
        private void checkDopBlock_CheckedChanged(object sender, EventArgs e)
        {
            // Only ticking the box is handled; unticking it leaves the event table as it is.
            if (this.checkDopBlock.Checked)
            {
                // DataRowCollection.Find matches 3 against the table's primary key, so
                // tabAdapterEvents must have one. A missing row gives null and the handler does
                // nothing.
                var dr = this.tabAdapterEvents.Rows.Find(3);

                if (dr != null)
                {
                    var vTextV = dr.Field<string>(this.tcAdapterV);

                    int vCodeV = this.GetCode(vTextV);

                    try
                    {
                        // The form's update bracket is opened first and closed in the finally, so
                        // EndUpdateTabEvents runs even when an edit throws.
                        this.BeginUpdateTabEvents();
                        // BeginLoadData suspends notifications, index upkeep and constraint checks
                        // on the DataTable until EndLoadData.
                        this.tabAdapterEvents.BeginLoadData();

                        // A V code of 0 is raised to 1 and written back as text through GetString;
                        // any other code leaves the cell untouched.
                        if (vCodeV == 0)
                        {
                            vCodeV = 1;
                            dr[this.tcAdapterV] = this.GetString(vCodeV);
                        }

                        // U is set to "-" whenever the box is ticked, but S only when the
                        // communication type is not GPRS, so a GPRS adapter keeps its S value.
                        dr[this.tcAdapterU] = "-";

                        if (this.GetAssvCommunication() != AssvCommunicationTypeEnum.GPRS)
                        {
                            dr[this.tcAdapterS] = "-";
                        }

                        // AcceptChanges marks the edited row as Unchanged, so these edits do not
                        // show up as pending changes in the table afterwards.
                        this.tabAdapterEvents.AcceptChanges();
                        this.tabAdapterEvents.EndLoadData();
                    }
                    finally
                    {
                        this.EndUpdateTabEvents();
                    }
                }
            }
        }
        /* Фиксация событий из формы - конец */

        /// <summary>
        /// Трансформация строки с возможными кавычками.
        /// 
        /// Возможность отдачи строки как есть или с кавычками по контексту.
        /// </summary>
        /// <param name="inStr">Исходная строка.</param>
        /// <param name="needQuotes">Нужны ли кавычки.</param>
        private string TransformQuotes(string inStr, bool needQuotes)
        {
            // A null input is treated as empty, so the result is either "" or a pair of quotes
            // with nothing between them.
            if (inStr == null)
            {
                inStr = String.Empty;
            }

            // Every double quote is removed in both paths. For example, ab"c gives abc, or "abc"
            // when needQuotes is true, so quotes inside the text never survive.
            if (!needQuotes)
            {
                return inStr.Replace("\"", "");
            }

            return "\"" + inStr.Replace("\"", "") + "\"";
        }

        /// <summary>
        /// Получить настройки адаптера из буфера данных.
        /// </summary>
        /// <param name="dialCom">Параметры нового коммуникационного интерфейса.</param>
        /// <param name="asSettings">Настройки адаптера.</param>
        private ErrorEnum GetAdapterSettings(DialCom dialCom, out AsSettings asSettings)
        {
            // Assv types are tested before Asev types, so a type for which both tests hold is read
            // as Assv. A null model skips both branches and ends with null settings and
            // AssvCommParamsNotSpecified.
            if (dialCom.model != null && dialCom.model.AdapterType.HasAnyAssv())
            {
                var assvSettings = new AssvSettings();
                // The out parameter is assigned before any check, so on the checksum error below
                // the caller still receives this partly filled object, not null.
                asSettings = assvSettings;

                assvSettings.AdapterType = dialCom.model.AdapterType;
                assvSettings.KernelVersion = string.Format("{0:D2}.{1:D2}.{2:D2}.{3:D2}", dialCom.model.VersionParts[0], dialCom.model.VersionParts[1],
                    dialCom.model.VersionParts[2], dialCom.model.VersionParts[3]);
                assvSettings.KernelRelease = dialCom.model.KernelRelease;

                // The first entry of the result is the driver type, which is turned into an
                // equipment code; the second entry is the driver version.
                int[] driverInfo = dialCom.model.GetDriverTypeAndVersionFromCodeArea(dialCom.pCodeArea);
                assvSettings.iEquip = AssvHelper.GetAssvEquipTypeCode(driverInfo[0]);
                assvSettings.DriverVersion = driverInfo[1];

                var eepromKern = VspCommonHelper.StructFromBytes<ASSV_EEPROM_KERNEL>(dialCom.pEepromKernArea);

                // ModuleVersion and IMEI are set only when their flag byte holds 0xAA; otherwise
                // they keep the values new AssvSettings gives them.
                if (eepromKern.SysSts.FlagVer == 0xAA) // 170
                {
                    // Bytes are taken until the first one whose character falls outside ' ' to
                    // 'z'. A terminating 0, or a character such as '{' or '~', therefore ends the
                    // text. For example, bytes "1.05" followed by 0 give "1.05".
                    assvSettings.ModuleVersion = StringHelper.StringFromBytes(866,
                      eepromKern.SysSts.NumberVer
                      .TakeWhile(c => ' ' <= StringHelper.ToCharDos(c) && StringHelper.ToCharDos(c) <= 'z')
                      .ToArray(), 0);
                }

                if (eepromKern.SysSts.FlagImei == 0xAA) // 170
                {
                    assvSettings.IMEI = StringHelper.StringFromBytes(866,
                      eepromKern.SysSts.NumberImei
                      .TakeWhile(c => ' ' <= StringHelper.ToCharDos(c) && StringHelper.ToCharDos(c) <= 'z')
                      .ToArray(), 0);
                }

                // The checksum is computed over pEepromKernArea, with SizeOf ASSV_SYSSTS and the
                // offset of SysPar's cs field plus 2 as its other arguments. Version and IMEI are
                // read before this check, and every later field only after it passes.
                if (!Protocols.SpData.CheckSum(dialCom.pEepromKernArea, Marshal.SizeOf<ASSV_SYSSTS>(), 
                    (int)Marshal.OffsetOf<ASSV_SYSPAR>("cs") + 2))
                {
                    return ErrorEnum.WrongChecksumAssvOld;
                }

                // Both the standard and the ASSV20 driver areas are mapped for every Assv type.
                // The adapter type below picks which one supplies the driver parameters and the
                // bit mask.
                var eepromDriv = VspCommonHelper.StructFromBytes<ASSV_EEPROM_DRIVER>(dialCom.pEepromDrivArea);
                var eepromDriv20 = VspCommonHelper.StructFromBytes<ASSV_EEPROM_DRIVER_ASSV20>(dialCom.pEepromDrivAreaAssv20);

                var sysPar = eepromKern.SysPar;
                var sysSts = eepromKern.SysSts;
                var driver = eepromDriv.DrvPar;
                var driver2 = eepromDriv.DrvPar2;
                var driver20 = eepromDriv20.DrvPar;
                var eepromDop = VspCommonHelper.StructFromBytes<ASSV_SYSPAR2>(dialCom.pEeprom2DopArea);
                var eepromCounter = VspCommonHelper.StructFromBytes<ASSV_COUNTER_DIO_ASSV2>(dialCom.pEepromCounterArea);
                var eepromCounterV = VspCommonHelper.StructFromBytes<ASSV_V_ASSV2>(dialCom.pEepromCounterCurrentValueArea);

                // HasFlag holds when all bits of AssvG20LoraUniversal are set in the type. For
                // such types every driver value comes from the ASSV20 area's DrvPar. For other
                // types, speed and retry come from DrvPar, and protocol, address and password from
                // DrvPar2.
                if (assvSettings.AdapterType.HasFlag(AssvDeviceTypeEnum.AssvG20LoraUniversal))
                {
                    assvSettings.iSpeed = driver20.DrvSpeed;
                    assvSettings.iRetry = driver20.RetryNum;
                    assvSettings.iProtocol = driver20.PrtclDrvType;
                    // Address and password end at the first 0 or 0xFF byte, so a field filled with
                    // 0xFF reads as empty.
                    assvSettings.sDevAddress = StringHelper.StringFromBytes(866,
                        driver20.DevAddress.TakeWhile(c => c != 0 && c != 0xFF).ToArray(), 0);
                    assvSettings.sDevPassword = StringHelper.StringFromBytes(866,
                        driver20.DevPassword.TakeWhile(c => c != 0 && c != 0xFF).ToArray(), 0);
                }
                else
                {
                    assvSettings.iSpeed = driver.DrvSpeed;
                    assvSettings.iRetry = driver.RetryNum;
                    assvSettings.iProtocol = driver2.PrtclDrvType;
                    assvSettings.sDevAddress = StringHelper.StringFromBytes(866,
                        driver2.DevAddress.TakeWhile(c => c != 0 && c != 0xFF).ToArray(), 0);
                    assvSettings.sDevPassword = StringHelper.StringFromBytes(866,
                        driver2.DevPassword.TakeWhile(c => c != 0 && c != 0xFF).ToArray(), 0);
                }

                // A string holding any control character is discarded as a whole rather than
                // trimmed.
                if (assvSettings.sDevAddress.Any(c => Char.IsControl(c))) { assvSettings.sDevAddress = ""; }
                if (assvSettings.sDevPassword.Any(c => Char.IsControl(c))) { assvSettings.sDevPassword = ""; }

                // When the equipment code has a driver entry, fields that driver does not use are
                // cleared. An unknown code keeps whatever was read.
                if (AssvHelper.Drivers.TryGetValue(assvSettings.iEquip, out AssvDriverInfo assvDriver))
                {
                    if (!assvDriver.DriverUseBusAddress)
                    {
                        assvSettings.sDevAddress = "";
                    }

                    if (!assvDriver.DriverUsePassword)
                    {
                        assvSettings.sDevPassword = "";
                    }
                }

                assvSettings.iSysFail = sysSts.SysFail;
                assvSettings.iSysFailExt = sysSts.SysFailExt;
                // Identification and control password end only at a 0 byte, unlike the driver
                // fields, so 0xFF bytes stay in the text.
                assvSettings.AdapterIdentification = StringHelper.StringFromBytes(866,
                    sysPar.IdentStr.TakeWhile(c => c != 0x00).ToArray(), 0);
                assvSettings.AdapterPassword = StringHelper.StringFromBytes(866,
                    sysPar.PassCtrl.TakeWhile(c => c != 0x00).ToArray(), 0);

                // AssvV2Gprs is always GPRS. For other types a zero IncomeCall maps to CSD and any
                // non-zero value to GPRS.
                if (dialCom.model.AdapterType == AssvDeviceTypeEnum.AssvV2Gprs)
                {
                    assvSettings.CommunicationType = AssvCommunicationTypeEnum.GPRS;
                }
                else
                {
                    assvSettings.CommunicationType = sysPar.IncomeCall == 0 ? AssvCommunicationTypeEnum.CSD : AssvCommunicationTypeEnum.GPRS;
                }

                assvSettings.iPollPeriod = sysPar.CheckPeriod;
                assvSettings.TaskDate = sysPar.TTDate;
                // Each time value is kept only when hours are 0..23 and minutes 0..59; otherwise
                // it becomes zero. For example, hh 8 and mn 30 give 08:30, while hh 25 or mn 60
                // give 00:00:00.
                assvSettings.TaskAllowStart = 0 <= sysPar.TTWindowBeg.hh && sysPar.TTWindowBeg.hh <= 23 &&
                    0 <= sysPar.TTWindowBeg.mn && sysPar.TTWindowBeg.mn <= 59 ? 
                    new TimeSpan(sysPar.TTWindowBeg.hh, sysPar.TTWindowBeg.mn, 0) : new TimeSpan(0, 0, 0);
                assvSettings.TaskAllowEnd = 0 <= sysPar.TTWindowEnd.hh && sysPar.TTWindowEnd.hh <= 23 &&
                    0 <= sysPar.TTWindowEnd.mn && sysPar.TTWindowEnd.mn <= 59 ? 
                    new TimeSpan(sysPar.TTWindowEnd.hh, sysPar.TTWindowEnd.mn, 0) : new TimeSpan(0, 0, 0);
                assvSettings.TaskConnectFirst = 0 <= sysPar.TTStart.hh && sysPar.TTStart.hh <= 23 &&
                    0 <= sysPar.TTStart.mn && sysPar.TTStart.mn <= 59 ? 
                    new TimeSpan(sysPar.TTStart.hh, sysPar.TTStart.mn, 0) : new TimeSpan(0, 0, 0);
                assvSettings.TaskConnectPeriod = 0 <= sysPar.TTPeriod.hh && sysPar.TTPeriod.hh <= 23 &&
                    0 <= sysPar.TTPeriod.mn && sysPar.TTPeriod.mn <= 59 ? 
                    new TimeSpan(sysPar.TTPeriod.hh, sysPar.TTPeriod.mn, 0) : new TimeSpan(0, 0, 0);
                assvSettings.TaskStopOnSuccess = sysPar.StopOnSuccess != 0;
                // These text fields pass through TransformQuotes with false, which strips every
                // double quote from them.
                assvSettings.sSMSPhone = TransformQuotes(StringHelper.StringFromBytes(866,
                    sysPar.PhoneSms.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                assvSettings.sOperName1 = TransformQuotes(StringHelper.StringFromBytes(866,
                    sysPar.APN.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                assvSettings.sAbonName1 = TransformQuotes(StringHelper.StringFromBytes(866,
                    sysPar.UserName.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                assvSettings.sAbonPsw1 = TransformQuotes(StringHelper.StringFromBytes(866,
                    sysPar.PassWord.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                assvSettings.sSMSCPhone1 = TransformQuotes(StringHelper.StringFromBytes(866,
                    sysPar.CenterSms.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                assvSettings.Pin1 = TransformQuotes(StringHelper.StringFromBytes(866,
                    sysPar.PinCode.TakeWhile(c => c != 0x00).ToArray(), 0), false);

                // The second-SIM fields, EnableSim2, AdapterMode and DioMode are read from the
                // extra area only for new adapters. Other types keep their defaults, though the
                // extra area was still mapped above.
                if (assvSettings.AdapterType.HasAnyNewAdapter())
                {
                    assvSettings.sOperName2 = TransformQuotes(StringHelper.StringFromBytes(866,
                        eepromDop.APN2.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                    assvSettings.sAbonName2 = TransformQuotes(StringHelper.StringFromBytes(866,
                        eepromDop.UserName2.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                    assvSettings.sAbonPsw2 = TransformQuotes(StringHelper.StringFromBytes(866,
                        eepromDop.PassWord2.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                    assvSettings.sSMSCPhone2 = TransformQuotes(StringHelper.StringFromBytes(866,
                        eepromDop.CenterSms2.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                    assvSettings.Pin2 = TransformQuotes(StringHelper.StringFromBytes(866,
                        eepromDop.PinCode2.TakeWhile(c => c != 0x00).ToArray(), 0), false);

                    assvSettings.EnableSim2 = eepromDop.EnableSim2 != 0;
                    assvSettings.AdapterMode = (AdapterModeEnum)eepromDop.AdapterMode;
                    assvSettings.DioMode = (AssvDioModeEnum)eepromDop.DioMode;
                }

                // The server address can span two stored fields, and this 50-character buffer
                // collects it.
                char[] servIpChars = new char[50];

                int i, count;

                for (i = 0; i < servIpChars.Length; i++)
                    servIpChars[i] = (char)0;

                // Up to 18 characters come from ServIP, stopping at the first 0. If i reaches 18,
                // no terminator was found and the address continues in the second part.
                for (i = 0; i < 18; i++)
                {
                    servIpChars[i] = StringHelper.ToCharDos(sysPar.ServIP[i]);
                    if (servIpChars[i] == 0)
                    {
                        break;
                    }
                }
                if (i == 18)
                {
                    // BufferAdd appends to inBuf starting from null, so the continuation is
                    // ServIP2, reserv1 and cs3 in that order. It is used only when the checksum
                    // over the joined bytes passes; otherwise ServIP keeps just its first 18
                    // characters.
                    byte[] inBuf = null;
                    dialCom.BufferAdd(ref inBuf, sysPar.ServIP2, sysPar.ServIP2.Length);
                    dialCom.BufferAdd(ref inBuf, sysPar.reserv1, sysPar.reserv1.Length);
                    dialCom.BufferAdd(ref inBuf, sysPar.cs3, sysPar.cs3.Length);
                    if (Protocols.SpData.CheckSum(inBuf, 0, inBuf.Length))
                    {
                        int j = 0;
                        // Copying resumes at index 18 and runs to index 49, so at most 32 more
                        // characters are added, ending at the first 0.
                        for (; i < 50; i++)
                        {
                            servIpChars[i] = StringHelper.ToCharDos(inBuf[j++]);
                            if (servIpChars[i] == 0)
                                break;
                        }
                    }
                }
                // The characters up to the first 0 form the address, with double quotes removed.
                assvSettings.ServIP = TransformQuotes(new String(servIpChars.TakeWhile(c => c != 0x00).ToArray()), false);
                // An empty or non-numeric port field leaves ServerPort unassigned, as for
                // subscriber ports.
                if (Int32.TryParse(StringHelper.StringFromBytes(866,
                    sysPar.ServPort.TakeWhile(c => c != 0x00).ToArray(), 0), out int serverPort))
                {
                    assvSettings.ServerPort = serverPort;
                }
                assvSettings.RetryTimeout = sysPar.iPaus;
                assvSettings.Control = (ControlEnum)sysPar.cControl;
                assvSettings.Options = (AssvOptionsEnum)sysPar.FiltrRS485;
                // DopBlock reflects bit 4 (mask 0x10) of MaskSet. For example, MaskSet 0x13 gives
                // true and 0x0F gives false.
                assvSettings.DopBlock = (sysPar.MaskSet & 0x10) > 0;

                // The bit mask comes from the same driver area as the driver parameters above: the
                // ASSV20 area for AssvG20LoraUniversal types and the standard area otherwise.
                if (asSettings.AdapterType.HasFlag(AssvDeviceTypeEnum.AssvG20LoraUniversal))
                {
                    GetAdapterSettingsMask(dialCom, asSettings, 
                        sysPar.MaskInv, sysPar.MaskSet, sysPar.MaskClear, sysPar.MaskSms, eepromDriv20.pBitMask);
                }
                else
                {
                    GetAdapterSettingsMask(dialCom, asSettings, sysPar.MaskInv, sysPar.MaskSet, 
                        sysPar.MaskClear, sysPar.MaskSms,
                        eepromDriv.pBitMask);
                }

                // AbonentTime is divided by 10 and then by 60, so a stored 36000 gives 60. With
                // integer types the divisions truncate, and values under 600 give 0.
                assvSettings.AbonentTime = sysPar.AbonentTime / 10 / 60;
                // The list is emptied first so that earlier entries are not kept. One entry is
                // then added for each stored abonent, even when all of its fields fail to parse.
                assvSettings.Abonents.Clear();
                for (i = 0; i < sysPar.Abonents.Length; i++)
                {
                    AssvAbonent assvAbonent = new AssvAbonent();

                    String str = TransformQuotes(StringHelper.StringFromBytes(866,
                        sysPar.Abonents[i].AbonentIP.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                    IPAddress address;
                    // An address that does not parse leaves IPAddress at the value new AssvAbonent
                    // gives it.
                    if (IPAddress.TryParse(str, out address))
                    {
                        assvAbonent.IPAddress = address;
                    }

                    str = TransformQuotes(StringHelper.StringFromBytes(866,
                        sysPar.Abonents[i].CallingNumber.TakeWhile(c => c != 0x00).ToArray(), 0), false);
                    count = str.Length;
                    int j;
                    // The number is kept only if every character is a digit, ',', '+', ';' or a
                    // space, and j stops at the first other character. For example, "+7 495,123"
                    // is kept, while "12a4" stops at index 2 and becomes "". An empty string is
                    // kept as "".
                    for (j = 0; j < count; j++)
                    {
                        if (str[j] < '0' || str[j] > '9')
                        {
                            if (str[j] != ',' && str[j] != '+' && str[j] != ';' && str[j] != ' ')
                            {
                                break;
                            }
                        }
                    }
                    if (j == count)
                    {
                        assvAbonent.PhoneNumber = str;
                    }
                    else
                    {
                        assvAbonent.PhoneNumber = "";
                    }

                    int port;
                    // A port that is empty or not numeric leaves Port unassigned, as for
                    // ServerPort.
                    if (Int32.TryParse((StringHelper.StringFromBytes(
                        866, sysPar.Abonents[i].AbonentPort.TakeWhile(c => c != 0x00).ToArray(), 0)), 
                        out port))
                    {
                        assvAbonent.Port = port;
                    }

                    assvSettings.Abonents.Add(assvAbonent);
                }

                // Counter settings are read only for Assv2 types, for four channels. In
                // MaskImpulsCounterMode, bit i switches channel i on and bit 4+i sets its
                // m_initValue flag. For example, 0x15 turns on channels 0 and 2 and sets the flag
                // for channel 0.
                if (assvSettings.AdapterType.HasAssv2())
                {
                    for (i = 0; i < 4; i++)
                    {
                        assvSettings.m_CounterOn[i] = ((eepromCounter.MaskImpulsCounterMode >> i) & 0x01) > 0;
                        assvSettings.m_initValue[i] = ((eepromCounter.MaskImpulsCounterMode >> (4 + i)) & 0x01) > 0;
                        // Start and current values are the integer part plus the fractional part
                        // as doubles. For example, iValue 12 and fValue 0.5 give 12.5.
                        assvSettings.m_startValue[i] = (double)eepromCounter.InitialValueV[i].iValue + (double)eepromCounter.InitialValueV[i].fValue;
                        assvSettings.m_impulseWeght[i] = eepromCounter.B[i];
                        assvSettings.m_Unit[i] = eepromCounter.Unit[i];
                        assvSettings.m_CurrentValue[i] = (double)eepromCounterV.V[i].iValue + (double)eepromCounterV.V[i].fValue;
                    }
                }

                return ErrorEnum.Ok;
            }
            else if (dialCom.model != null && dialCom.model.AdapterType.HasAnyAsev())
            {
                var asevSettings = new AsevSettings();
                asSettings = asevSettings;

                asevSettings.AdapterType = dialCom.model.AdapterType;
                asevSettings.KernelVersion = string.Format("{0:D2}.{1:D2}.{2:D2}.{3:D2}", dialCom.model.VersionParts[0], dialCom.model.VersionParts[1],
                    dialCom.model.VersionParts[2], dialCom.model.VersionParts[3]);
                asevSettings.KernelRelease = dialCom.model.KernelRelease;

                var codeCommon = dialCom.pCodeArea;

                int[] driver = dialCom.model.GetDriverTypeAndVersionFromCodeArea(dialCom.pCodeArea);
                asevSettings.iEquip = AssvHelper.GetAssvEquipTypeCode(driver[0]);
                asevSettings.DriverVersion = driver[1];                

                // codeCommon is the same array as pCodeArea. bMACCurrent takes the six bytes at
                // indexes 43..48 and bMACFactory the six at 49..54.
                asevSettings.bMACCurrent = codeCommon.Skip(43).Take(6).ToArray();
                asevSettings.bMACFactory = codeCommon.Skip(49).Take(6).ToArray();

                var eepromKern = VspCommonHelper.StructFromBytes<ASEV_EEPROM_KERNEL>(dialCom.pEepromKernArea);

                // No IMEI is read for Asev. Only ModuleVersion is taken before the checksum check,
                // with the same 0xAA flag and character range as in the Assv branch.
                if (eepromKern.SysSts.FlagVer == 0xAA) // 170
                {
                    asevSettings.ModuleVersion = StringHelper.StringFromBytes(866,
                      eepromKern.SysSts.NumberVer
                      .TakeWhile(c => ' ' <= StringHelper.ToCharDos(c) && StringHelper.ToCharDos(c) <= 'z')
                      .ToArray(), 0);
                }

                // This is the same check as in the Assv branch, but with the ASEV struct sizes. On
                // failure the out parameter already holds this partly filled AsevSettings, and the
                // error code is also WrongChecksumAssvOld.
                if (!Protocols.SpData.CheckSum(dialCom.pEepromKernArea, Marshal.SizeOf<ASEV_SYSSTS>(), 
                    (int)Marshal.OffsetOf<ASEV_SYSPAR>("cs") + 2))
                {
                    return ErrorEnum.WrongChecksumAssvOld;
                }

                // Asev has a single driver area. Speed and retry come from DrvPar, and protocol,
                // address and password from DrvPar2, filtered the same way as in the Assv branch.
                var eepromDrv = VspCommonHelper.StructFromBytes<ASEV_EEPROM_DRIVER>(dialCom.pEepromDrivArea);
                var sysPar = eepromKern.SysPar;
                var sysSts = eepromKern.SysSts;
                var driverDrv = eepromDrv.DrvPar;
                var driver2Drv = eepromDrv.DrvPar2;
                asevSettings.iSpeed = driverDrv.DrvSpeed;
                asevSettings.iRetry = driverDrv.RetryNum;
                asevSettings.iProtocol = driver2Drv.PrtclDrvType;
                asevSettings.sDevAddress = StringHelper.StringFromBytes(866,
                    driver2Drv.DevAddress.TakeWhile(c => c != 0 && c != 0xFF).ToArray(), 0);
                asevSettings.sDevPassword = StringHelper.StringFromBytes(866,
                    driver2Drv.DevPassword.TakeWhile(c => c != 0 && c != 0xFF).ToArray(), 0);

                if (asevSettings.sDevAddress.Any(c => Char.IsControl(c))) { asevSettings.sDevAddress = ""; }
                if (asevSettings.sDevPassword.Any(c => Char.IsControl(c))) { asevSettings.sDevPassword = ""; }

                if (AssvHelper.Drivers.TryGetValue(asevSettings.iEquip, out AssvDriverInfo assvDriver))
                {
                    if (!assvDriver.DriverUseBusAddress)
                    {
                        asevSettings.sDevAddress = "";
                    }

                    if (!assvDriver.DriverUsePassword)
                    {
                        asevSettings.sDevPassword = "";
                    }
                }

                asevSettings.iSysFail = sysSts.SysFail;
                asevSettings.iSysFailExt = sysSts.SysFailExt;
                asevSettings.AdapterIdentification = StringHelper.StringFromBytes(866,
                    sysPar.IdentStr.TakeWhile(c => c != 0x00).ToArray(), 0);
                asevSettings.AdapterPassword = StringHelper.StringFromBytes(866,
                    sysPar.PassCtrl.TakeWhile(c => c != 0x00).ToArray(), 0);
                // A zero InterfaceType maps to Ethernet and any non-zero value to Modem.
                asevSettings.CommunicationType = sysPar.InterfaceType == 0 ? AsevCommunicationTypeEnum.Ethernet : AsevCommunicationTypeEnum.Modem;
                asevSettings.iPollPeriod = sysPar.CheckPeriod;
                asevSettings.TaskDate = sysPar.TTDate;
                asevSettings.TaskAllowStart = 0 <= sysPar.TTWindowBeg.hh && sysPar.TTWindowBeg.hh <= 23 &&
                    0 <= sysPar.TTWindowBeg.mn && sysPar.TTWindowBeg.mn <= 59 ?
                    new TimeSpan(sysPar.TTWindowBeg.hh, sysPar.TTWindowBeg.mn, 0) : new TimeSpan(0, 0, 0);
                asevSettings.TaskAllowEnd = 0 <= sysPar.TTWindowEnd.hh && sysPar.TTWindowEnd.hh <= 23 &&
                    0 <= sysPar.TTWindowEnd.mn && sysPar.TTWindowEnd.mn <= 59 ?
                    new TimeSpan(sysPar.TTWindowEnd.hh, sysPar.TTWindowEnd.mn, 0) : new TimeSpan(0, 0, 0);
                asevSettings.TaskConnectFirst = 0 <= sysPar.TTStart.hh && sysPar.TTStart.hh <= 23 &&
                    0 <= sysPar.TTStart.mn && sysPar.TTStart.mn <= 59 ?
                    new TimeSpan(sysPar.TTStart.hh, sysPar.TTStart.mn, 0) : new TimeSpan(0, 0, 0);
                asevSettings.TaskConnectPeriod = 0 <= sysPar.TTPeriod.hh && sysPar.TTPeriod.hh <= 23 &&
                    0 <= sysPar.TTPeriod.mn && sysPar.TTPeriod.mn <= 59 ?
                    new TimeSpan(sysPar.TTPeriod.hh, sysPar.TTPeriod.mn, 0) : new TimeSpan(0, 0, 0);
                asevSettings.TaskStopOnSuccess = sysPar.StopOnSuccess != 0;
                // These addresses are built directly by IPAddress constructors from the stored
                // fields, with no text parsing or quote stripping, unlike the Assv branch.
                asevSettings.SelfIP = new IPAddress(sysPar.SelfIP);
                asevSettings.SelfMask = new IPAddress(sysPar.SelfMask);
                asevSettings.GateIP = new IPAddress(sysPar.GateIP);
                asevSettings.SelfPort = sysPar.SelfPort;
                asevSettings.ServIP = new IPAddress(sysPar.ServIP).ToStringOrEmpty();
                asevSettings.ServerPort = sysPar.ServPort;
                // This is the same division as for Assv, so a stored 36000 gives 60.
                asevSettings.AbonentTime = sysPar.AbonentTime / 10 / 60;
                asevSettings.AbonentLimit = sysPar.AbonentLimit != 0;
                // Exactly three abonents are added for Asev, each with only an address; no phone
                // number or port is read.
                asevSettings.Abonents.Clear();
                asevSettings.Abonents.Add(new AsevAbonent { IPAddress = new IPAddress(sysPar.Abonent1) });
                asevSettings.Abonents.Add(new AsevAbonent { IPAddress = new IPAddress(sysPar.Abonent2) });
                asevSettings.Abonents.Add(new AsevAbonent { IPAddress = new IPAddress(sysPar.Abonent3) });
                // Only a stored 1 maps to Radio. Every other byte maps to Modem.
                asevSettings.ModemType = sysPar.ModemType == 1 ? AsevModemTypeEnum.Radio : AsevModemTypeEnum.Modem;
                asevSettings.ModemSpeed = sysPar.Speed;
                asevSettings.TransmitDelay = sysPar.TransmitDelay;
                asevSettings.AutoAnswer = sysPar.AutoAnswer;
                asevSettings.RetryTimeout = sysPar.RetryTimeout;
                asevSettings.TcpLog = sysPar.TcpLog != 0;
                asevSettings.Control = (ControlEnum)sysPar.Control;
                asevSettings.Options = (AsevOptionsEnum)sysPar.FiltrRS485;
                // This is the same bit 4 test as in the Assv branch. The bit mask always comes
                // from eepromDrv, the only driver area here.
                asevSettings.DopBlock = (sysPar.MaskSet & 0x10) > 0;
                GetAdapterSettingsMask(dialCom, asSettings, sysPar.MaskInv, sysPar.MaskSet, 
                    sysPar.MaskClear, sysPar.MaskSms, eepromDrv.pBitMask);
                return ErrorEnum.Ok;
            }

            // Reached only when model is null or its type is neither Assv nor Asev, so the caller
            // gets null settings.
            asSettings = null;

            return ErrorEnum.AssvCommParamsNotSpecified;
        }
    }
}
