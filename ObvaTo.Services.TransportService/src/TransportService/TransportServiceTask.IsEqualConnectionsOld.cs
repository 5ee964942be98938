/*
 * Decides whether two group connection definitions describe the same channel, and on a match may
 * complete the first definition with data from the second. A shared non-zero Id settles the match
 * at once. Otherwise both types must fall into the same family of the if/else chain, and that
 * family compares its own key fields: COM port and speed, adapter id, network address and port,
 * LoRa server id or phone number. In several families null phone, address or password fields on
 * Conn1 are filled from Conn2, and a Conn1 with Id 0 takes Conn2's Type and SipAccountId. Argument
 * order therefore matters: Conn1 may be modified, while Conn2 is only read.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.TransportService
{
    internal partial class TransportServiceTask
    {
        /// <summary>
        /// Marked obsolete, so each call site gets a compiler warning. The result is true only on
        /// one of the explicit return-true paths; every other pair falls through to the final
        /// return false.
        /// </summary>
        [Obsolete]
        public bool IsEqualConnectionsOld(GroupConnectionDef Conn1, GroupConnectionDef Conn2)
        {
            // An Id of 0 means the definition has no identity yet, so two unsaved definitions
            // never match here. For example, Ids 5 and 5 match regardless of type, but Ids 0 and 0
            // go on to the type-specific checks.
            if ((Conn1.Id != 0) && (Conn1.Id == Conn2.Id)) return true;

            // COM and GsmCom are treated as one family, so a COM definition can match a GsmCom one
            // on the same port.
            if (((Conn1.Type == ConnectionTypeEnum.COM)||
                 (Conn1.Type == ConnectionTypeEnum.GsmCom))&&
                ((Conn2.Type == ConnectionTypeEnum.COM) ||
                 (Conn2.Type == ConnectionTypeEnum.GsmCom)))
            {
                // Port name and speed must both agree. For example, the same port at 9600 and at
                // 19200 is not the same connection, and the chain then ends at the final return
                // false.
                if ((Conn1.ComPortName == Conn2.ComPortName) && (Conn1.ComSpeed == Conn2.ComSpeed))
                    return true;
            }
            else if (((Conn1.Type == ConnectionTypeEnum.PakBusGsm) ||
                      (Conn1.Type == ConnectionTypeEnum.PakBusIp) ||
                      (Conn1.Type == ConnectionTypeEnum.Modbus)||
                      (Conn1.Type == ConnectionTypeEnum.ModbusPPP)||
                      (Conn1.Type == ConnectionTypeEnum.ModbusSIP))&&
                     ((Conn2.Type == ConnectionTypeEnum.PakBusGsm) ||
                      (Conn2.Type == ConnectionTypeEnum.PakBusIp) ||
                      (Conn2.Type == ConnectionTypeEnum.Modbus) ||
                      (Conn2.Type == ConnectionTypeEnum.ModbusPPP) ||
                      (Conn2.Type == ConnectionTypeEnum.ModbusSIP)))
            {
                // For this family the adapter id is the gate, and the remaining fields are
                // compared only after it matches. Unlike most other families, a null address or
                // password on Conn1 acts as a wildcard rather than as a mismatch.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    // Each null field on Conn1 is taken from Conn2 before the later checks run. The
                    // fields set on Conn1 that could cause a later mismatch are checked first, so
                    // Conn1 is changed only when the channels match.
                    if ((Conn1.NetworkAddress != null) &&
                        ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort)))
                        return false;
                    // A set secondary phone number on Conn1 must equal Conn2's. A null one is
                    // filled below instead.
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;
                    // Same rule for the password: a set value must agree, and a null one is filled
                    // from Conn2 further down.
                    if ((Conn1.AdapterPassword != null) && (Conn1.AdapterPassword != Conn2.AdapterPassword)) return false;

                    // A null primary phone number is taken from Conn2. A set one must equal
                    // Conn2's, and this is the first check in the branch that can fail after the
                    // guards above.
                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    // Address and port are copied together, so a Conn1 with no address also takes
                    // Conn2's port, even if its own port was set.
                    if (Conn1.NetworkAddress == null)
                    {
                        Conn1.NetworkAddress = Conn2.NetworkAddress;
                        Conn1.NetworkPort = Conn2.NetworkPort;
                    }

                    // After this fill, a null password on Conn1 equals Conn2's, so the combined
                    // check below passes for it.
                    if (Conn1.AdapterPassword == null) Conn1.AdapterPassword = Conn2.AdapterPassword;

                    // By now each null field has been filled and each set field was checked
                    // earlier, so this combined comparison passes whenever the earlier guards
                    // passed.
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort) ||
                        (Conn1.AdapterPassword != Conn2.AdapterPassword))
                        return false;

                    // Only a definition without an Id takes on the other side's type. A saved one
                    // keeps its own Type even when it matches.
                    if (Conn1.Id == 0)
                    {
                        // Only a plain Modbus Conn1 is changed. For example, an unsaved Modbus
                        // Conn1 matched against a PakBusIp Conn2 becomes PakBusIp and takes
                        // Conn2's SipAccountId, while a PakBusGsm Conn1 keeps its type.
                        if ((Conn1.Type == ConnectionTypeEnum.Modbus)&&
                            ((Conn2.Type == ConnectionTypeEnum.ModbusSIP)||
                             (Conn2.Type == ConnectionTypeEnum.ModbusPPP)||
                             (Conn2.Type == ConnectionTypeEnum.PakBusGsm)||
                             (Conn2.Type == ConnectionTypeEnum.PakBusIp)))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    // A match with the same adapter id but a differing address, phone or password
                    // returns false above, not true.
                    return true;
                }
            }
            else if ((Conn1.Type == ConnectionTypeEnum.LoRa) && (Conn2.Type == ConnectionTypeEnum.LoRa))
            {
                // LoRa definitions match on adapter id alone, with no address, phone or password
                // comparison.
                if (Conn1.AdapterId == Conn2.AdapterId) return true;
            }
            else  if (((Conn1.Type == ConnectionTypeEnum.ModbusServerGSM) ||
                       (Conn1.Type == ConnectionTypeEnum.ModbusServerPPP))&&
                      ((Conn2.Type == ConnectionTypeEnum.ModbusServerGSM) ||
                       (Conn2.Type == ConnectionTypeEnum.ModbusServerPPP)))
            {
                // Server-side Modbus compares address, port and password strictly: a null on one
                // side and a value on the other is a mismatch. Only the phone numbers get the
                // null-filling treatment.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort))
                        return false;

                    if (Conn1.AdapterPassword != Conn2.AdapterPassword) return false;
                    // Checked before any field is written, so Conn1 is still unchanged when this
                    // or the two checks above return false.
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;

                    // The fill-or-compare pattern: null takes Conn2's number, a set value must
                    // equal it.
                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    // Conn2 is already known from the branch test to be ModbusServerGSM or
                    // ModbusServerPPP, so an unsaved Conn1 always takes Conn2's Type and
                    // SipAccountId here.
                    if (Conn1.Id == 0)
                    {
                        if ((Conn2.Type == ConnectionTypeEnum.ModbusServerGSM) ||
                            (Conn2.Type == ConnectionTypeEnum.ModbusServerPPP))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    return true;
                }
            }
            else if ((Conn1.Type == ConnectionTypeEnum.Mvk8Ip) && (Conn2.Type == ConnectionTypeEnum.Mvk8Ip))
            {
                // The adapter ids are compared through AdaptersHelper with the identifier type
                // looked up for Conn1.Type, rather than with direct equality.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if (((Conn1.Type == ConnectionTypeEnum.BurzaSIP)||
                      (Conn1.Type == ConnectionTypeEnum.BurzaPPP)) &&
                     ((Conn2.Type == ConnectionTypeEnum.BurzaSIP) ||
                      (Conn2.Type == ConnectionTypeEnum.BurzaPPP)))
            {
                // Same strict address, port and password rule as the server-side Modbus family,
                // with phone numbers merged after those checks pass.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort))
                        return false;

                    if (Conn1.AdapterPassword != Conn2.AdapterPassword) return false;
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;

                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    if (Conn1.Id == 0)
                    {
                        // This test repeats the branch condition on Conn2, so for an unsaved Conn1
                        // the type and SIP account copy always happens.
                        if ((Conn2.Type == ConnectionTypeEnum.BurzaSIP) ||
                            (Conn2.Type == ConnectionTypeEnum.BurzaPPP))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    return true;
                }
            }
            else if (((Conn1.Type == ConnectionTypeEnum.Demo2Sip) ||
                      (Conn1.Type == ConnectionTypeEnum.Demo2Ppp)) &&
                     ((Conn2.Type == ConnectionTypeEnum.Demo2Sip) ||
                      (Conn2.Type == ConnectionTypeEnum.Demo2Ppp)))
            {
                // Demo2 SIP and PPP variants form one family and follow the same sequence: adapter
                // id, strict address, port and password, then phone merge.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort))
                        return false;

                    if (Conn1.AdapterPassword != Conn2.AdapterPassword) return false;
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;

                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    if (Conn1.Id == 0)
                    {
                        // As in the families above, Conn2's type is already within this group, so
                        // an Id of 0 is the only condition for the copy.
                        if ((Conn2.Type == ConnectionTypeEnum.Demo2Sip) ||
                            (Conn2.Type == ConnectionTypeEnum.Demo2Ppp))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    return true;
                }
            }
            else if ((Conn1.Type == ConnectionTypeEnum.Tcp) &&(Conn2.Type == ConnectionTypeEnum.Tcp))
            {
                // TCP definitions are matched by port alone. The address, phone and password
                // fields are not compared, so two TCP entries on the same port with different
                // addresses count as equal.
                if (Conn1.NetworkPort == Conn2.NetworkPort) return true;
            }
            else if (((Conn1.Type == ConnectionTypeEnum.Udp) || (Conn1.Type == ConnectionTypeEnum.UdpHover))&&
                     ((Conn2.Type == ConnectionTypeEnum.Udp) || (Conn2.Type == ConnectionTypeEnum.UdpHover)))
            {
                // UDP variants are gated on the port instead of the adapter id. After that gate,
                // the address, port and password comparison still applies in full.
                if (Conn1.NetworkPort == Conn2.NetworkPort)
                {
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort))
                        return false;

                    if (Conn1.AdapterPassword != Conn2.AdapterPassword) return false;
                    // A set secondary phone number must agree here as well, before any field of
                    // Conn1 is written.
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;

                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    if (Conn1.Id == 0)
                    {
                        // Udp and UdpHover may replace each other on an unsaved Conn1, since Conn2
                        // is already known to be one of the two.
                        if ((Conn2.Type == ConnectionTypeEnum.Udp) || (Conn2.Type == ConnectionTypeEnum.UdpHover))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    return true;
                }
            }
            else if ((Conn1.Type == ConnectionTypeEnum.Iec104IP) && (Conn2.Type == ConnectionTypeEnum.Iec104IP))
            {
                // IEC 104 over IP matches only another IEC 104 IP definition, and the adapter ids
                // are compared through the helper, as for the other single-type families.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.Iec104GSM) && (Conn2.Type == ConnectionTypeEnum.Iec104GSM))
            {
                // The GSM variant is kept separate from the IP one, so an Iec104IP and an
                // Iec104GSM definition never match.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.MoxaNportCom) && (Conn2.Type == ConnectionTypeEnum.MoxaNportCom))
            {
                // For a single type, the match depends only on the helper's adapter id comparison
                // for that type.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.EmbeddedLinux) && (Conn2.Type == ConnectionTypeEnum.EmbeddedLinux))
            {
                // Same helper-based adapter id comparison, restricted to two EmbeddedLinux
                // definitions.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.MoxaM2101NportCom) && (Conn2.Type == ConnectionTypeEnum.MoxaM2101NportCom))
            {
                // Kept apart from MoxaNportCom, so the two Moxa types never match each other.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.WaveCom) && (Conn2.Type == ConnectionTypeEnum.WaveCom))
            {
                // Same helper-based adapter id comparison, for WaveCom pairs only.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if (((Conn1.Type == ConnectionTypeEnum.BurzaGSM) ||
                      (Conn1.Type == ConnectionTypeEnum.BurzaComSip)) &&
                     ((Conn2.Type == ConnectionTypeEnum.BurzaGSM) ||
                      (Conn2.Type == ConnectionTypeEnum.BurzaComSip)))
            {
                // BurzaGSM and BurzaComSip form a family separate from BurzaSIP and BurzaPPP, so a
                // pair mixing the two groups falls through to false.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort))
                        return false;

                    if (Conn1.AdapterPassword != Conn2.AdapterPassword) return false;
                    // As in the other Burza family, a strict address, port and password check
                    // comes first, then a set PhoneNumber2 must agree.
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;

                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    if (Conn1.Id == 0)
                    {
                        // Conn2 is already known to be in this pair of types, so an unsaved Conn1
                        // always adopts Conn2's type and SIP account.
                        if ((Conn2.Type == ConnectionTypeEnum.BurzaGSM) ||
                            (Conn2.Type == ConnectionTypeEnum.BurzaComSip))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    return true;
                }
            }
            else if ((Conn1.Type == ConnectionTypeEnum.LoRaServer) && (Conn2.Type == ConnectionTypeEnum.LoRaServer))
            {
                // LoRa server definitions compare only LoRaServerId, with no adapter id involved.
                if (Conn1.LoRaServerId == Conn2.LoRaServerId)
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.Sms) && (Conn2.Type == ConnectionTypeEnum.Sms))
            {
                // SMS definitions are matched by primary phone number alone.
                if (Conn1.PhoneNumber == Conn2.PhoneNumber)
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.Ademco685Tcp && Conn2.Type == ConnectionTypeEnum.Ademco685Tcp) ||
                     (Conn1.Type == ConnectionTypeEnum.Ademco685Udp && Conn2.Type == ConnectionTypeEnum.Ademco685Udp))
            {
                // TCP and UDP variants must be the same kind on both sides. For example, an
                // Ademco685Tcp and an Ademco685Udp on the same address and port do not match.
                if (Conn1.NetworkAddress == Conn2.NetworkAddress && Conn1.NetworkPort == Conn2.NetworkPort)
                    return true;
            }
            else if (((Conn1.Type == ConnectionTypeEnum.ATGM334) ||
                      (Conn1.Type == ConnectionTypeEnum.ATGM334Ppp) ||
                      (Conn1.Type == ConnectionTypeEnum.ATGM334Sip)) &&
                     ((Conn2.Type == ConnectionTypeEnum.ATGM334) ||
                      (Conn2.Type == ConnectionTypeEnum.ATGM334Ppp) ||
                      (Conn2.Type == ConnectionTypeEnum.ATGM334Sip)))
            {
                // The three ATGM334 variants are one family: adapter id gate, strict address, port
                // and password, then phone merge.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort))
                        return false;

                    if (Conn1.AdapterPassword != Conn2.AdapterPassword) return false;
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;

                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    if (Conn1.Id == 0)
                    {
                        // Because of the branch test, this only re-confirms Conn2's type, so any
                        // unsaved Conn1 takes the matched variant's type and SIP account.
                        if ((Conn2.Type == ConnectionTypeEnum.ATGM334) ||
                            (Conn2.Type == ConnectionTypeEnum.ATGM334Ppp) ||
                            (Conn2.Type == ConnectionTypeEnum.ATGM334Sip))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    return true;
                }
            }
            else if (((Conn1.Type == ConnectionTypeEnum.ATGM332D) ||
                      (Conn1.Type == ConnectionTypeEnum.ATGM332DPpp) ||
                      (Conn1.Type == ConnectionTypeEnum.ATGM332DSip)) &&
                     ((Conn2.Type == ConnectionTypeEnum.ATGM332D) ||
                      (Conn2.Type == ConnectionTypeEnum.ATGM332DPpp) ||
                      (Conn2.Type == ConnectionTypeEnum.ATGM332DSip)))
            {
                // The ATGM332D variants follow the same sequence, separately from ATGM334, so the
                // two model families never match each other.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    if ((Conn1.NetworkAddress != Conn2.NetworkAddress) || (Conn1.NetworkPort != Conn2.NetworkPort))
                        return false;

                    if (Conn1.AdapterPassword != Conn2.AdapterPassword) return false;
                    if ((Conn1.PhoneNumber2 != null) && (Conn1.PhoneNumber2 != Conn2.PhoneNumber2)) return false;

                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    if (Conn1.Id == 0)
                    {
                        // The same type and SIP account copy applies to an unsaved ATGM332D Conn1.
                        if ((Conn2.Type == ConnectionTypeEnum.ATGM332D) ||
                            (Conn2.Type == ConnectionTypeEnum.ATGM332DPpp) ||
                            (Conn2.Type == ConnectionTypeEnum.ATGM332DSip))
                        {
                            Conn1.Type = Conn2.Type;
                            Conn1.SipAccountId = Conn2.SipAccountId;
                        }
                    }
                    return true;
                }
            }
            else if (((Conn1.Type == ConnectionTypeEnum.Ts2004) || (Conn1.Type == ConnectionTypeEnum.WeatherStation)) &&
                     ((Conn2.Type == ConnectionTypeEnum.Ts2004) || (Conn2.Type == ConnectionTypeEnum.WeatherStation)))
            {
                // Ts2004 and WeatherStation share one family. The identifier type is looked up
                // from Conn1.Type, so for a mixed pair it is Conn1's type that decides how the ids
                // are compared.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.Festo && Conn2.Type == ConnectionTypeEnum.Festo))
            {
                // Festo matches only Festo, and FestoTcp is a separate family below.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.FestoTcp && Conn2.Type == ConnectionTypeEnum.FestoTcp))
            {
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.MatrixCom && Conn2.Type == ConnectionTypeEnum.MatrixCom))
            {
                // Same helper-based adapter id comparison, for MatrixCom pairs only.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if (((Conn1.Type == ConnectionTypeEnum.Maestro510Sip) ||
                      (Conn1.Type == ConnectionTypeEnum.Maestro510Gsm)) && 
                     ((Conn2.Type == ConnectionTypeEnum.Maestro510Sip) ||
                     (Conn2.Type == ConnectionTypeEnum.Maestro510Gsm)))
            {
                // Here the phone numbers are merged first, and only afterwards must address, port
                // and password match exactly, with no null filling for those three.
                if (Conn1.AdapterId == Conn2.AdapterId)
                {
                    if (Conn1.PhoneNumber == null) Conn1.PhoneNumber = Conn2.PhoneNumber;
                    else if (Conn1.PhoneNumber != Conn2.PhoneNumber) return false;

                    if (Conn1.PhoneNumber2 == null) Conn1.PhoneNumber2 = Conn2.PhoneNumber2;
                    else if (Conn1.PhoneNumber2 != Conn2.PhoneNumber2) return false;

                    // If any of the three differs, control leaves the branch and reaches the final
                    // return false.
                    if ((Conn1.NetworkAddress == Conn2.NetworkAddress) && (Conn1.NetworkPort == Conn2.NetworkPort) &&
                        (Conn1.AdapterPassword == Conn2.AdapterPassword))
                    {
                        if (Conn1.Id == 0)
                        {
                            // Conn2 is already a Maestro510 variant, so an unsaved Conn1 always
                            // takes its Type and SipAccountId on a match.
                            if ((Conn2.Type == ConnectionTypeEnum.Maestro510Gsm) ||
                                (Conn2.Type == ConnectionTypeEnum.Maestro510Sip))
                            {
                                Conn1.Type = Conn2.Type;
                                Conn1.SipAccountId = Conn2.SipAccountId;
                            }
                        }
                        return true;
                    }
                }
            }
            else if ((Conn1.Type == ConnectionTypeEnum.SpAnpi && Conn2.Type == ConnectionTypeEnum.SpAnpi))
            {
                // SpAnpi and SpAnpiKcsm are separate single-type families, each compared by the
                // helper on adapter id.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }
            else if ((Conn1.Type == ConnectionTypeEnum.SpAnpiKcsm && Conn2.Type == ConnectionTypeEnum.SpAnpiKcsm))
            {
                // The last family in the chain, again compared by the helper on adapter id.
                if (ObvaTo.Data.AdaptersHelper.EqualAdaptersId(ObvaTo.Data.ConnectionTypeHelper.FindConnectionType(Conn1.Type).AdapterIdentificatorType, Conn1.AdapterId, Conn2.AdapterId))
                    return true;
            }

            // Reached for mixed-family pairs, for types that no branch covers, and for any branch
            // whose key-field comparison did not return true.
            return false;
        }
    }
}
