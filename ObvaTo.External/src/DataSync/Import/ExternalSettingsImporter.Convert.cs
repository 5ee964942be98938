/*
 * Converts rows read from the source project database into the importer's export model, and
 * derives per-device settings and column captions from them. LoadConfiguration calls
 * ConvertGrpConnItem for each connection group and then ConvertEquipItem for each device, so the
 * system node, groups and equipment types must already be in the export data when a device is
 * converted. GetEquipSettings reads integer properties first from a device's archive nodes and
 * then from its source row through GetIntFromNodes, and adds version and mode strings matched
 * against the equipment type's setting definitions. CreateDerivedDataSourceInfo and
 * GetSpFieldInfoByMappingName decide, per source column name, whether it is imported, whether it
 * is visible and which target field it fills.
 */
namespace DataSync.Import {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using DevExpress.Xpo;
    using Preferences;
    using ObvaTo;
    using ObvaTo.Data;
    using ObvaTo.External.ObvaTo3;

    internal partial class ExternalSettingsImporter {
        /// <summary>
        /// Builds one connection group from a source group row in two steps. The numeric source
        /// type picks a connection kind, and that kind decides which of the port, speed, phone,
        /// network and adapter fields are filled. A null type or a code not listed below ends as
        /// NotSupported and gets only the common fields set after the second switch. The group is
        /// attached to the first system node, so LoadConfiguration must add that node before
        /// calling this. Example: type 43 gives CommonBusMrtu, and a Note of "502_3232235521"
        /// yields port 502 and address 192.168.0.1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ConnectionGroup ConvertGrpConnItem(ArchiveExportData exData, DbSp3GroupConnection spData_GroupConnection) {
            var exGrpConnItem = new ConnectionGroup {
                Data = exData,
                Id = spData_GroupConnection.Id
            };
            exGrpConnItem.SystemNode = exData.SystemNodes.Values.First();

            // Unknow marks "no code matched"; it is replaced by NotSupported right after the
            // switch, so the stored type is never Unknow.
            ConnectionTypeEnum group_ConnectionType = ConnectionTypeEnum.Unknow;
            if (spData_GroupConnection.Type != null) {
                switch (spData_GroupConnection.Type.Value) {
                    case 1:
                    case 2:
                    case 4:
                    case 6:
                    case 10:
                    case 12:
                    case 21:
                    case 44:
                    case 58: {
                            group_ConnectionType = ConnectionTypeEnum.Com232;
                            break;
                        }
                    case 5:
                    case 11:
                    case 18:
                    case 20: {
                            group_ConnectionType = ConnectionTypeEnum.ComUsb;
                            break;
                        }
                    case 8:
                    case 25: {
                            group_ConnectionType = ConnectionTypeEnum.VgBin;
                            break;
                        }
                    case 38:
                    case 39:
                    case 40:
                    case 64:
                    case 65: {
                            group_ConnectionType = ConnectionTypeEnum.CommonBus;
                            break;
                        }
                    case 43: {
                            group_ConnectionType = ConnectionTypeEnum.CommonBusMrtu;
                            break;
                        }
                    case 9:
                    case 14:
                    case 15: {
                            group_ConnectionType = ConnectionTypeEnum.Modem;
                            break;
                        }
                    case 3:
                    case 7:
                    case 13:
                    case 19:
                    case 23:
                    case 45:
                    case 49:
                    case 59: {
                            group_ConnectionType = ConnectionTypeEnum.Gsm;
                            break;
                        }
                    case 35:
                    case 36:
                    case 37:
                    case 41:
                    case 46:
                    case 60: {
                            group_ConnectionType = ConnectionTypeEnum.Tcp;
                            break;
                        }
                    case 30:
                    case 32:
                    case 34:
                    case 42:
                    case 47:
                    case 61: {
                            group_ConnectionType = ConnectionTypeEnum.Tem;
                            break;
                        }
                    case 48:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 63: {
                            group_ConnectionType = ConnectionTypeEnum.Lan;
                            break;
                        }
                    case 22: {
                            group_ConnectionType = ConnectionTypeEnum.ComUsbHid;
                            break;
                        }
                    case 57: {
                            group_ConnectionType = ConnectionTypeEnum.WinSock;
                            break;
                        }
                }
            }
            if (group_ConnectionType == ConnectionTypeEnum.Unknow) {
                group_ConnectionType = ConnectionTypeEnum.NotSupported;
            }
            // Second step: fill only the fields that the chosen kind uses; NotSupported falls to
            // default and leaves them unset.
            switch (group_ConnectionType) {
                case ConnectionTypeEnum.ComUsbHid:
                    exGrpConnItem.ComPort = GetValidSerialNumber(spData_GroupConnection.ComPort);
                    // HID connections get a fixed 115200 speed whatever speed code is stored.
                    exGrpConnItem.ComSpeed = 115200;
                    break;
                case ConnectionTypeEnum.Com232:
                case ConnectionTypeEnum.ComUsb:
                case ConnectionTypeEnum.VgBin:
                    // Port numbers outside 1–254 and unknown speed codes become null rather than
                    // failing the conversion.
                    exGrpConnItem.ComPort = GetValidSerialNumber(spData_GroupConnection.ComPort);
                    exGrpConnItem.ComSpeed = GetValidComSpeed(spData_GroupConnection.ComSpeed);
                    break;
                case ConnectionTypeEnum.CommonBus:
                case ConnectionTypeEnum.CommonBusMrtu:
                    // The Note holds "port_address"; each part is parsed on its own, so a valid
                    // port with a missing or non-numeric address still sets the port.
                    if(!StringHelper.IsNullOrWhiteSpace(spData_GroupConnection.Note)) {
                        var groupConnectionNote = spData_GroupConnection.Note.Split('_');
                        // Split always returns at least one part, so the length check only guards
                        // the parse; a non-numeric port leaves NetworkPort unset.
                        if(groupConnectionNote.Length != 0 && int.TryParse(groupConnectionNote[0], out var useValue)) {
                            exGrpConnItem.NetworkPort = useValue;
                        }
                        if(groupConnectionNote.Length > 1 && !StringHelper.IsNullOrWhiteSpace(groupConnectionNote[1]) && uint.TryParse(groupConnectionNote[1], out var uint32value)) {
                            // The address is stored as an unsigned number with the first octet in
                            // the most significant byte. On a little-endian machine GetBytes
                            // yields the low byte first, the reversal puts the high byte first,
                            // and IPAddress(long) reads the low byte of its argument as the first
                            // octet. Example: 3232235521 (0xC0A80001) gives bytes C0 A8 00 01,
                            // value 0x0100A8C0 and the text 192.168.0.1.
                            byte[] tmp = BitConverter.GetBytes(uint32value);
                            exGrpConnItem.NetworkAddress = new System.Net.IPAddress((long)BitConverter.ToUInt32(new byte[] { tmp[3], tmp[2], tmp[1], tmp[0] }, 0)).ToString();
                        }
                    }
                    break;
                case ConnectionTypeEnum.Gsm:
                case ConnectionTypeEnum.Modem:
                    // Blank phone numbers are stored as null, so later code sees either a real
                    // number or nothing.
                    exGrpConnItem.PhoneNumber = !StringHelper.IsNullOrWhiteSpace(spData_GroupConnection.PhoneNumber) ? spData_GroupConnection.PhoneNumber : null;
                    exGrpConnItem.ComPort = GetValidSerialNumber(spData_GroupConnection.ComPort);
                    exGrpConnItem.ComSpeed = GetValidComSpeed(spData_GroupConnection.ComSpeed);
                    break;
                case ConnectionTypeEnum.Tcp:
                case ConnectionTypeEnum.Tem:
                    exGrpConnItem.PhoneNumber = !StringHelper.IsNullOrWhiteSpace(spData_GroupConnection.PhoneNumber) ? spData_GroupConnection.PhoneNumber : null;
                    exGrpConnItem.ComPort = GetValidSerialNumber(spData_GroupConnection.ComPort);
                    exGrpConnItem.ComSpeed = GetValidComSpeed(spData_GroupConnection.ComSpeed);
                    // For these kinds the Note holds "adapterId_password_imei"; a missing or blank
                    // part leaves its field unset, and only the adapter id is trimmed.
                    if(!StringHelper.IsNullOrWhiteSpace(spData_GroupConnection.Note)) {
                        var networkSettings = spData_GroupConnection.Note.Split('_');
                        if(networkSettings.Length > 0 && !StringHelper.IsNullOrWhiteSpace(networkSettings[0])) {
                            exGrpConnItem.AdapterId = networkSettings[0].Trim();
                        }
                        if(networkSettings.Length > 1 && !StringHelper.IsNullOrWhiteSpace(networkSettings[1])) {
                            exGrpConnItem.AdapterPassword = networkSettings[1];
                        }
                        if(networkSettings.Length > 2 && !StringHelper.IsNullOrWhiteSpace(networkSettings[2])) {
                            exGrpConnItem.PhoneIMEI = networkSettings[2];
                        }
                    }
                    break;
                case ConnectionTypeEnum.Lan:
                    // LAN groups keep "port_address" in the phone number field, parsed the same
                    // way as for bus connections, and adapter data in the Note as for TCP.
                    if(!StringHelper.IsNullOrWhiteSpace(spData_GroupConnection.PhoneNumber)) {
                        var networkSettings = spData_GroupConnection.PhoneNumber.Split('_');
                        if(networkSettings.Length > 0 && int.TryParse(networkSettings[0], out var useValue)) {
                            exGrpConnItem.NetworkPort = useValue;
                        }
                        if(networkSettings.Length > 1 && !StringHelper.IsNullOrWhiteSpace(networkSettings[1]) && uint.TryParse(networkSettings[1], out var uint32value)) {
                            byte[] tmp = BitConverter.GetBytes(uint32value);
                            exGrpConnItem.NetworkAddress = new System.Net.IPAddress((long)BitConverter.ToUInt32(new byte[] { tmp[3], tmp[2], tmp[1], tmp[0] }, 0)).ToString();
                        }
                    }
                    if(!StringHelper.IsNullOrWhiteSpace(spData_GroupConnection.Note)) {
                        var networkSettings = spData_GroupConnection.Note.Split('_');
                        if(networkSettings.Length > 0 && !StringHelper.IsNullOrWhiteSpace(networkSettings[0])) {
                            exGrpConnItem.AdapterId = networkSettings[0].Trim();
                        }
                        if(networkSettings.Length > 1 && !StringHelper.IsNullOrWhiteSpace(networkSettings[1])) {
                            exGrpConnItem.AdapterPassword = networkSettings[1];
                        }
                        if(networkSettings.Length > 2 && !StringHelper.IsNullOrWhiteSpace(networkSettings[2])) {
                            exGrpConnItem.PhoneIMEI = networkSettings[2];
                        }
                    }
                    break;
                // WinSock uses only the first Note part, as the adapter id.
                case ConnectionTypeEnum.WinSock:
                    if(!StringHelper.IsNullOrWhiteSpace(spData_GroupConnection.Note)) {
                        var networkSettings = spData_GroupConnection.Note.Split('_');
                        if(networkSettings.Length > 0 && !StringHelper.IsNullOrWhiteSpace(networkSettings[0])) {
                            exGrpConnItem.AdapterId = networkSettings[0].Trim();
                        }
                    }
                    break;
                default:
                    break;
            }

            // These common fields are set for every kind, NotSupported included.
            exGrpConnItem.Type = group_ConnectionType;
            exGrpConnItem.Name = spData_GroupConnection.Name;
            // A missing receive delay falls back to the project default, while a missing timeout
            // becomes 0.
            exGrpConnItem.RxDelay = spData_GroupConnection.RxDelay != null ? spData_GroupConnection.RxDelay.Value : ObvaTo.Data.SpDef.DbGroupConnection.Default_RxDelay;
            exGrpConnItem.TimeOut = spData_GroupConnection.TimeOut != null ? spData_GroupConnection.TimeOut.Value : 0;

            // Bit 0 of Properties marks a group serving a single device; LoadConfiguration clears
            // the flag again when the group ends with other than exactly one device.
            if(spData_GroupConnection.Properties != null && (spData_GroupConnection.Properties.Value & 1) > 0) {
                exGrpConnItem.IsAlone = true;
            }
            return exGrpConnItem;
        }

        /// <summary>
        /// Accepts a number only in 1–254; null or anything outside that range becomes null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int? GetValidSerialNumber(int? value) {
            if(value == null) return null;
            if(value.Value < 1 || value.Value > 254) return null;
            return value;
        }

        /// <summary>
        /// Translates a stored speed code into a baud rate: codes 3 to 9 give 1200 through 57600
        /// (for example 6 gives 9600); null or any other code gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int? GetValidComSpeed(int? comBaud) {
            if(comBaud == null) return null;
            switch(comBaud.Value) {
                case 3: return 1200;
                case 4: return 2400;
                case 5: return 4800;
                case 6: return 9600;
                case 7: return 19200;
                case 8: return 38400;
                case 9: return 57600;
            }
            return null;
        }

        /// <summary>
        /// Builds one device from a source device row and links it to its connection group. The
        /// group is read with the dictionary indexer, which throws when the id is missing, so
        /// LoadConfiguration first creates a placeholder group for unknown ids. The source type id
        /// is kept in SourceEquipTypeId because later steps branch on it. A missing equipment type,
        /// or a type without mapping configuration, is recorded as an error on the device instead
        /// of throwing, and the device is still returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IExternalEquip ConvertEquipItem(ArchiveExportData exData, DbSp3Equip spData_Equip) {
            var exEquipItem = new IExternalEquip();
            exEquipItem.SetDataSource(this);
            exEquipItem.Data = exData;
            exEquipItem.Id = spData_Equip.Id;

            exEquipItem.GroupConnection = exData.GroupConnections[spData_Equip.GroupConnectionId];

            exEquipItem.SourceEquipTypeId = spData_Equip.EquipTypeId;

            // Three source codes are looked up as other types: Mercury as TvpvDb0F, Matris as
            // TvpvDb0FPs and TvpdmPs01 as PramerDm0F.
            var equipTypeCode = (EquipTypeCodeEnum)spData_Equip.EquipTypeId;
            if(equipTypeCode == EquipTypeCodeEnum.Mercury) {
                equipTypeCode = EquipTypeCodeEnum.TvpvDb0F;
            }
            else if(equipTypeCode == EquipTypeCodeEnum.Matris) {
                equipTypeCode = EquipTypeCodeEnum.TvpvDb0FPs;
            }
            else if(equipTypeCode == EquipTypeCodeEnum.TvpdmPs01) {
                equipTypeCode = EquipTypeCodeEnum.PramerDm0F;
            }

            // The first project type with the resulting code wins; if none has it, EquipType stays
            // null.
            exEquipItem.EquipType = exData.EquipTypes.Values.FirstOrDefault(tt => tt.Code == equipTypeCode);
            exEquipItem.BusAddress = spData_Equip.BusAddress;
            exEquipItem.Name = spData_Equip.Name;
            // The missing-type check comes first because the mapping check below calls a method on
            // EquipType.
            if(exEquipItem.EquipType == null) {
                exEquipItem.SetError(ErrorEnum.EquipTypeNotFoundInProject);
            }
            else if (exEquipItem.EquipType.GetDbPartiallyVspEquipType() == null) {
                exEquipItem.SetError(ErrorEnum.ObvaToMappingCfgNotFound);
            }

            return exEquipItem;
        }

        /// <summary>
        /// Collects a device's stored settings into an EquipSettingsInfo, choosing which properties
        /// to read by the source type id. Most branches accept a value only when it is at least 1,
        /// subtract one for unit and mode codes, and keep raw values for numbered slots; for
        /// example a stored 3 for a unit code becomes Units1 = 2. Types that set hasSettVersion or
        /// hasSettMode also get a version or mode string resolved against the equipment type's
        /// setting list after the switch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EquipSettingsInfo GetEquipSettings(EquipSettingsContext exTable) {
            var settings = new EquipSettingsInfo(EquipSettingsInfo.EquipSettingImportedTimeSp3);

            int intValue;
            bool hasSettVersion = false;
            bool hasSettMode = false;

            switch(exTable.Equip.SourceEquipTypeId) {
                case 20:
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18660))) >= 1) {
                        settings.Units1 = intValue - 1;
                    }
                    break;
                case 26:
                case 27:
                case 46:
                    hasSettMode = true;
                    // Slots 1 to 8 come from properties named by the same prefix plus the slot
                    // number; slots whose value is missing or below 1 stay unset.
                    for (int ii = 1; ii <= 8; ii++) {
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(24542) + ii)) >= 1) {
                            settings[ii] = intValue;
                        }
                    }
                    break;
                case 28:
                case 50:
                case 73:
                    hasSettVersion = true;
                    break;
                case 34:
                case 69:
                    hasSettVersion = true;
                    // Only slot 1 is read for these types.
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(24542) + 1)) >= 1) {
                        settings[1] = intValue;
                    }
                    break;
                case 61:
                case 77:
                case 92:
                    // Types 61, 77 and 92 read slots 1 to 5, and types 72, 78, 91 and 109 below
                    // read slots 1 to 7, both with the at-least-1 rule.
                    for (int ii = 1; ii <= 5; ii++) {
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(24542) + ii)) >= 1) {
                            settings[ii] = intValue;
                        }
                    }
                    break;
                case 72:
                case 78:
                case 91:
                case 109:
                    for (int ii = 1; ii <= 7; ii++) {
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(24542) + ii)) >= 1) {
                            settings[ii] = intValue;
                        }
                    }
                    break;
                case 121:
                    // This type reads properties numbered 2 to 6 into slots 1 to 5, one position
                    // lower.
                    for (int ii = 1; ii <= 5; ii++) {
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(24542) + (ii + 1))) >= 1) {
                            settings[ii] = intValue;
                        }
                    }
                    break;
                case 114:
                    // Units1, Units2 and Mode each take the stored value minus one; Mode is kept
                    // as text, so a stored 4 gives "3".
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18688))) >= 1) {
                        settings.Units1 = intValue - 1;
                    }
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18716))) >= 1) {
                        settings.Units2 = intValue - 1;
                    }
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18744))) >= 1) {
                        settings.Mode = (intValue - 1).ToString();
                    }
                    break;
                case 48:
                case 56:
                case 79:
                    // Takes Units1 from the first node that has the property, raw and without
                    // subtracting one; the -1 check stops later nodes from overwriting it. Here -1
                    // means "absent" and 0 is accepted.
                    foreach (var node in exTable.GetNodes()) {
                        if (settings.Units1 == -1) {
                            if ((intValue = GetIntFromNode(node.Node, StringTable.Get(18688), -1)) != -1) {
                                settings.Units1 = intValue;
                            }
                        }
                    }
                    break;
                case 115:
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18688))) >= 1) {
                        settings.Units1 = intValue - 1;
                    }
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18716))) >= 1) {
                        // This type writes its second and third codes into two string settings
                        // named by the same base plus "1" and "2".
                        settings[StringTable.Get(18970) + "1"] = (intValue - 1).ToString();
                    }
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18744))) >= 1) {
                        settings[StringTable.Get(18970) + "2"] = (intValue - 1).ToString();
                    }
                    break;
                case 83:
                case 118:
                    {
                        // Two digits are joined into one string setting, each being a stored value
                        // minus one. Example: if the property read into index 0 holds 2 and the
                        // one read into index 1 holds 4, the setting becomes "13". If either is
                        // missing, nothing is written.
                        var unitCode1 = new int?[2];
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18660))) >= 1) {
                            unitCode1[1] = intValue - 1;
                        }
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18688))) >= 1) {
                            unitCode1[0] = intValue - 1;
                        }
                        if (unitCode1[0] != null && unitCode1[1] != null) {
                            settings[StringTable.Get(24568) + "1"] = unitCode1[0].Value.ToString() + unitCode1[1].Value.ToString();
                        }
                    }
                    break;
                case 96:
                    for (int ii = 1; ii <= 10; ii++) {
                        // Unlike the other slot loops, zero is accepted here, so only missing or
                        // negative values are skipped.
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(24542) + ii)) >= 0) {
                            settings[ii] = intValue;
                        }
                    }
                    break;
                case 59:
                    hasSettVersion = true;
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18660))) >= 1) {
                        settings.Units1 = intValue - 1;
                    }
                    // Units1 follows the usual minus-one rule, while slots 2 to 9 accept zero and
                    // keep raw values.
                    for (int ii = 2; ii <= 9; ii++) {
                        if ((intValue = GetIntFromNodes(exTable, StringTable.Get(24542) + ii)) >= 0) {
                            settings[ii] = intValue;
                        }
                    }
                    break;
                case 60:
                    // Types 60 and 93 store Units1 without subtracting one.
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18688))) >= 1) {
                        settings.Units1 = intValue;
                    }
                    break;
                case 93:
                    if ((intValue = GetIntFromNodes(exTable, StringTable.Get(18660))) >= 1) {
                        settings.Units1 = intValue;
                    }
                    break;
            }
            // Version and mode are resolved only after the switch, and a blank result leaves the
            // existing value untouched.
            if (hasSettVersion) {
                string currentVersion;
                if (!StringHelper.IsNullOrWhiteSpace(currentVersion = GetEquipSettingsVersion(exTable))) {
                    settings.Version = currentVersion;
                }
            }
            if (hasSettMode) {
                string currentMode;
                if (!StringHelper.IsNullOrWhiteSpace(currentMode = GetEquipSettingsMode(exTable))) {
                    settings.Mode = currentMode;
                }
            }
            return settings;
        }

        /// <summary>
        /// Reads one property of a persistent object by name and converts it to int. Null or a
        /// negative converted value returns defValue, so with the default -1 a caller cannot tell
        /// absence from a stored negative number.
        /// </summary>
        private int GetIntFromNode(XPBaseObject node, string propertyName, int defValue = -1) {
            object value;
            if ((value = node.GetMemberValue(propertyName)) != null) {
                int valueI;
                if ((valueI = Convert.ToInt32(value)) >= 0) {
                    return valueI;
                }
            }
            return defValue;
        }

        /// <summary>
        /// Searches the device's nodes in list order and then the source device row, returning the
        /// first non-negative value. Example: if node 1 lacks the property, node 2 holds 5 and the
        /// device row holds 7, the result is 5. When none has it, defValue is returned.
        /// </summary>
        private int GetIntFromNodes(EquipSettingsContext exTable, string propertyName, int defValue = -1) {
            // The list is rebuilt on each call so the source row is always checked last.
            var list = new System.Collections.Generic.List<XPBaseObject>();
            list.AddRange(exTable.GetNodes().Select(n => n.Node));
            list.Add(exTable.GetSourceEquip());
            foreach (var item in list) {
                int valueI;
                if ((valueI = GetIntFromNode(item, propertyName, defValue)) >= 0) {
                    return valueI;
                }
            }
            return defValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetEquipSettingsVersion(EquipSettingsContext exTable) {
            var settingInfo = exTable.Equip.EquipType.GetDbPartiallyVspEquipType().EquipSettings.FindByName(StringTable.Get(902));
            if (settingInfo != null && settingInfo.ValueType == ObvaTo.Data.EquipSettingParamValueTypeEnum.SelectStrValue) {
                int value = -1;
                string realValue = null;

                // The first node with a value stops the search; the source row is read only when
                // no node had one.
                foreach (var node in exTable.GetNodes()) {
                    int findValue;
                    if ((findValue = GetIntFromNode(node.Node, StringTable.Get(18942))) != -1) {
                        value = findValue;
                        break;
                    }
                }
                if(value == -1) {
                    int findValue;
                    if ((findValue = GetIntFromNode(exTable.GetSourceEquip(), StringTable.Get(18942))) != -1) {
                        value = findValue;
                    }
                }

                // Keys are visited in the order of the Values collection, so if several share a
                // version group the first one found wins.
                if(value >= 0) {
                    foreach (var kvp in settingInfo.Values) {
                        if (exTable.Equip.EquipType.GetDbPartiallyVspEquipType().GetVersionGroup(kvp.Key) == value) {
                            realValue = kvp.Key;
                            break;
                        }
                    }
                }
                return realValue;
            }
            else {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetEquipSettingsMode(EquipSettingsContext exTable) {
            var settingInfo = exTable.Equip.EquipType.GetDbPartiallyVspEquipType().EquipSettings.FindByName(StringTable.Get(18970));
            if (settingInfo != null && settingInfo.ValueType == ObvaTo.Data.EquipSettingParamValueTypeEnum.SelectStrValue) {
                int value = -1;
                string realValue = null;

                foreach (var node in exTable.GetNodes()) {
                    int findValue;
                    if ((findValue = GetIntFromNode(node.Node, StringTable.Get(18970))) != -1) {
                        value = findValue;
                        break;
                    }
                }
                if (value == -1) {
                    int findValue;
                    if ((findValue = GetIntFromNode(exTable.GetSourceEquip(), StringTable.Get(18970))) != -1) {
                        value = findValue;
                    }
                }

                if (value >= 0) {
                    // A value TryGetModeCode cannot translate comes back as -1 and is rejected by
                    // the next check.
                    value = TryGetModeCode(exTable.Equip.SourceEquipTypeId, value);
                    if (value >= 0 && settingInfo.Values.ContainsKey(value.ToString())) {
                        realValue = value.ToString();
                    }
                }
                return realValue;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Turns a stored mode number into a zero-based mode code for the given source type. For
        /// most listed types the stored numbers form a fixed range that is shifted to start at 0,
        /// for example type 58 maps 136–147 to 0–11. Types 26, 27 and 46 instead search the setting
        /// rules for one whose stored mode for that type matches. Any other type, an out-of-range
        /// number or a rule without a mode code gives -1.
        /// </summary>
        private int TryGetModeCode(int sourceEquipTypeId, int modeSp3) {
            int res = -1;
            switch (sourceEquipTypeId) {
                case 47:
                    // Example: type 47 maps stored 121–127 to 0–6, while 120 or 128 give -1.
                    if (modeSp3 >= 121 && modeSp3 <= 127) {
                        res = modeSp3 - 121;
                    }
                    break;
                case 5:
                    if (modeSp3 >= 49 && modeSp3 <= 58) {
                        res = modeSp3 - 49;
                    }
                    break;
                case 58:
                    if (modeSp3 >= 136 && modeSp3 <= 147) {
                        res = modeSp3 - 136;
                    }
                    break;
                case 48:
                    if (modeSp3 >= 110 && modeSp3 <= 120) {
                        res = modeSp3 - 110;
                    }
                    break;
                case 56:
                    if (modeSp3 >= 148 && modeSp3 <= 158) {
                        res = modeSp3 - 148;
                    }
                    break;
                case 79:
                    if (modeSp3 >= 173 && modeSp3 <= 183) {
                        res = modeSp3 - 173;
                    }
                    break;
                case 26:
                case 27:
                case 46:
                    // The first rule with a matching stored mode wins.
                    var modeId = EquipSettingRule.GetAll().FirstOrDefault(cc => cc.GetSp3Mode(sourceEquipTypeId) == modeSp3);
                    if (modeId != null) {
                        if (modeId.GetModeCode() != null) {
                            res = modeId.GetModeCode().Value;
                        }
                    }
                    break;
            }
            return res;
        }

        /// <summary>
        /// Decides how one source column, passed as tableName, feeds the target table, using the
        /// fields map keyed by target mapping name. A name made of the prefix plus a number is
        /// first tried against two time-field keys built from that number. Otherwise the caption
        /// and enabled and visible flags come from GetSpFieldInfoByMappingName, and the caption is
        /// looked up as a key, then compared with each group's key member by EqualFieldNames. The
        /// result may still have no field info, which the caller treats as an error for linked
        /// results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FieldMapping CreateDerivedDataSourceInfo(ArchiveChannel spTable, ArchiveTableSource source, Dictionary<string, FieldInfoGroup> fields, string tableName) {
            var result = new FieldMapping();
            string resultFieldName = null;
            FieldInfoGroup arcMap;

            // Example: with the prefix followed by "3", arrayId is 3 and both formatted keys
            // combine the time store field name with "3"; the first format present in fields is
            // used.
            if(tableName.StartsWith(StringTable.Get(8828))) {
                var strId = tableName.Replace(StringTable.Get(8828), "");
                if (!StringHelper.IsNullOrWhiteSpace(strId) && int.TryParse(strId, out var arrayId)) {
                    if (fields.TryGetValue(string.Format(StringTable.Get(8850), ObvaTo.Data.SpData.DbBaseArchive.StoreFields.Time, arrayId.ToString()), out arcMap)) {
                        result.SetFieldInfo(arcMap);
                    }
                    else if(fields.TryGetValue(string.Format(StringTable.Get(8866), ObvaTo.Data.SpData.DbBaseArchive.StoreFields.Time, arrayId.ToString()), out arcMap)) {
                        result.SetFieldInfo(arcMap);
                    }
                }
            }
            // These steps run only when nothing was matched yet; resultFieldName is still null
            // here, so the caption lookup runs whenever the result is enabled and unmatched.
            if (result.IsEnabled() && result.GetFieldInfo() == null && StringHelper.IsNullOrWhiteSpace(resultFieldName)) {
                var spInfo = GetSpFieldInfoByMappingName(spTable.Equip, spTable.GetTableInfo(), source, tableName);
                result.SetIsEnabled(spInfo.IsEnabled);
                result.SetIsVisible(spInfo.IsVisible);
                resultFieldName = spInfo.Caption;
            }
            if (result.IsEnabled() && result.GetFieldInfo() == null && !StringHelper.IsNullOrWhiteSpace(resultFieldName)) {
                if (fields.TryGetValue(resultFieldName, out arcMap)) {
                    result.SetFieldInfo(arcMap);
                }
                else {
                    // When no key matches exactly, the first group whose key member's mapping
                    // field compares equal by EqualFieldNames is taken; FirstOrDefault leaves the
                    // field info null if none does.
                    result.SetFieldInfo(fields.Values.FirstOrDefault(xx => xx.GetKeyMember() != null && ArchiveHelper.EqualFieldNames(xx.GetKeyMember().MappingField, resultFieldName)));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the caption and import flags for one source column name, depending on the target
        /// table's equipment category, type code and archive type. The caption starts as null and,
        /// if no rule sets one, becomes the name itself. Rules can rename (strip or move a part of
        /// the name, or substitute a fixed caption), disable the column, or keep it enabled but
        /// hidden.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static PreferenceState GetSpFieldInfoByMappingName(IExternalEquip equip, TableInfo tableInfo, ArchiveTableSource source, string tableName) {
            var fieldInfo = new PreferenceState();

            var category = tableInfo.EquipTypeInfo.Category;
            if (category == EquipTypeCategoryEnum.HeatMeter || category == EquipTypeCategoryEnum.GasMeter || category == EquipTypeCategoryEnum.GasCorrector) {
                // IndexOf > 0 requires the part to occur after the start, so a name beginning with
                // it is left alone; only the first of the three parts found is handled, and
                // Replace removes every occurrence of it.
                if (tableName.IndexOf(StringTable.Get(24588)) > 0) {
                    fieldInfo.Caption = tableName.Replace(StringTable.Get(24588), "");
                }
                else if (tableName.IndexOf(StringTable.Get(24598)) > 0) {
                    fieldInfo.Caption = tableName.Replace(StringTable.Get(24598), "");
                }
                else if (tableName.IndexOf(StringTable.Get(24608)) > 0) {
                    fieldInfo.Caption = tableName.Replace(StringTable.Get(24608), "");
                }
            }

            var archiveType = tableInfo.GetArchiveType();
            switch (tableInfo.EquipTypeInfo.Code) {
                case EquipTypeCodeEnum.Tvpv7m1:
                    if (archiveType == ArchiveTypeEnum.Day || archiveType == ArchiveTypeEnum.Hour) {
                        // These names are turned off for day and hour tables of this type only.
                        var disabledNames = new[] {
                            StringTable.Get(24618), StringTable.Get(24634), StringTable.Get(24650), StringTable.Get(24666), StringTable.Get(24678),
                            StringTable.Get(24686), StringTable.Get(24694), StringTable.Get(24702), StringTable.Get(24710), StringTable.Get(24718)
                        };
                        if (disabledNames.Contains(tableName)) {
                            fieldInfo.IsEnabled = false;
                        }
                    }
                    break;
                case EquipTypeCodeEnum.MercuryTc:
                    if (archiveType == ArchiveTypeEnum.Day) {
                        var disabledNames = new[] {
                            StringTable.Get(24726), StringTable.Get(24750), StringTable.Get(24774), StringTable.Get(24798), StringTable.Get(24822),
                            StringTable.Get(24846), StringTable.Get(24870), StringTable.Get(24894), StringTable.Get(24916), StringTable.Get(24938),
                            StringTable.Get(24960), StringTable.Get(24984), StringTable.Get(25008), StringTable.Get(25032), StringTable.Get(25052),
                            StringTable.Get(25072), StringTable.Get(25092), StringTable.Get(25112), StringTable.Get(25132), StringTable.Get(25152),
                            StringTable.Get(25172), StringTable.Get(25192), StringTable.Get(25212), StringTable.Get(25232), StringTable.Get(25252),
                            StringTable.Get(25272), StringTable.Get(25292), StringTable.Get(25312), StringTable.Get(25332), StringTable.Get(25352),
                            StringTable.Get(25372), StringTable.Get(25392), StringTable.Get(25412), StringTable.Get(25432), StringTable.Get(25452),
                            StringTable.Get(25472), StringTable.Get(25492)
                        };
                        if (disabledNames.Contains(tableName)) {
                            fieldInfo.IsEnabled = false;
                        }
                    }
                    break;
                case EquipTypeCodeEnum.Pramer513_4m_v2:
                    if (tableName == StringTable.Get(25512)) {
                        fieldInfo.IsEnabled = false;
                    }
                    break;
                case EquipTypeCodeEnum.Pramer606:
                case EquipTypeCodeEnum.Pramer606_2m:
                case EquipTypeCodeEnum.Pramer606_3m:
                    if (tableName == StringTable.Get(9056)) {
                        fieldInfo.Caption = StringTable.Get(25528);
                    }
                    break;
                case EquipTypeCodeEnum.Tvpv5m:
                    if (tableName == StringTable.Get(25536)) {
                        fieldInfo.Caption = StringTable.Get(8884);
                    }
                    break;
                case EquipTypeCodeEnum.Merkuriy:
                    if (archiveType == ArchiveTypeEnum.Day && tableName == StringTable.Get(25544)) {
                        fieldInfo.Caption = StringTable.Get(25556);
                    }
                    break;
                case EquipTypeCodeEnum.TvpvDb0FPs:
                case EquipTypeCodeEnum.TvpvDb0F:
                    // For source types 48 and 56 the caption includes the source's index, which
                    // comes from the node reference LoadConfiguration creates with 1 or 2, so the
                    // same column from each source maps to a distinct caption.
                    if (equip.SourceEquipTypeId == 48 || equip.SourceEquipTypeId == 56) {
                        if (source != null) {
                            fieldInfo.Caption = string.Format(StringTable.Get(25568), tableName, source.GetIndex().Value);
                        }
                    }
                    break;
                case EquipTypeCodeEnum.Merkuriy_v2:
                    // Moves the part to the end when it occurs inside the name but not already at
                    // the end; Replace removes every occurrence before one copy is appended.
                    if (archiveType == ArchiveTypeEnum.Day && tableName.IndexOf(StringTable.Get(25590)) > 0 && !tableName.EndsWith(StringTable.Get(25590))) {
                        fieldInfo.Caption = tableName.Replace(StringTable.Get(25590), "") + StringTable.Get(25590);
                    }
                    break;
                case EquipTypeCodeEnum.Merkuriy3:
                    if (archiveType == ArchiveTypeEnum.Day) {
                        if (tableName.Contains(StringTable.Get(25598)) || tableName.Contains(StringTable.Get(25634))) {
                            fieldInfo.Caption = tableName.Replace(StringTable.Get(25670), StringTable.Get(25694));
                        }
                    }
                    break;
                case EquipTypeCodeEnum.Pramer603:
                    // Disables names that start with one part and contain another later, or that
                    // end with a third.
                    if (tableName.IndexOf(StringTable.Get(25720)) == 0 && tableName.IndexOf(StringTable.Get(25726)) > 0) {
                        fieldInfo.IsEnabled = false;
                    }
                    else if (tableName.EndsWith(StringTable.Get(25734))) {
                        fieldInfo.IsEnabled = false;
                    }
                    break;
                case EquipTypeCodeEnum.Pramer503:
                    if (archiveType == ArchiveTypeEnum.Hour) {
                        // Hourly columns with these prefixes stay enabled for import but are
                        // hidden.
                        if (tableName.StartsWith(StringTable.Get(25748)) || tableName.StartsWith(StringTable.Get(88)) || tableName.StartsWith(StringTable.Get(25754))) {
                            fieldInfo.IsEnabled = true;
                            fieldInfo.IsVisible = false;
                        }
                    }
                    else if (archiveType == ArchiveTypeEnum.Day) {
                        if (tableName.StartsWith(StringTable.Get(25748)) || tableName.StartsWith(StringTable.Get(88))) {
                            var prefixes = new string[] { StringTable.Get(25748), StringTable.Get(88) };
                            var suffixes = new string[] { StringTable.Get(25762), StringTable.Get(25774) };
                            // Tries index 0 to 4 with each prefix and suffix, where index 0 uses a
                            // fixed string instead of "0"; the first exact match sets the caption,
                            // break ends the suffix loop and the Caption checks end both outer
                            // loops.
                            for (int ii = 0; ii < 5 && fieldInfo.Caption == null; ii++) {
                                string index = ii == 0 ? StringTable.Get(25788) : ii.ToString();
                                for (int jj = 0; jj < prefixes.Length && fieldInfo.Caption == null; jj++) {
                                    foreach (string suffix in suffixes) {
                                        if (tableName == string.Format(StringTable.Get(25798), prefixes[jj], index, suffix)) {
                                            fieldInfo.Caption = string.Format(StringTable.Get(25820), prefixes[jj], index, suffix);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case EquipTypeCodeEnum.Pramer513:
                    if (archiveType == ArchiveTypeEnum.Hour) {
                        if (tableName.StartsWith(StringTable.Get(25748)) || tableName.StartsWith(StringTable.Get(88))) {
                            fieldInfo.IsEnabled = true;
                            fieldInfo.IsVisible = false;
                        }
                    }
                    break;
                case EquipTypeCodeEnum.Pramer513_4m:
                    if (archiveType == ArchiveTypeEnum.Hour) {
                        if (tableName.StartsWith(StringTable.Get(25844)) || tableName.StartsWith(StringTable.Get(25850))) {
                            fieldInfo.IsEnabled = true;
                            fieldInfo.IsVisible = false;
                        }
                    }
                    break;
                case EquipTypeCodeEnum.FlowMeter:
                    if (tableName == StringTable.Get(25862)) {
                        fieldInfo.Caption = StringTable.Get(25870);
                    }
                    break;
            }
            // Any name no rule renamed keeps itself as caption.
            if (fieldInfo.Caption == null) {
                fieldInfo.Caption = tableName;
            }
            return fieldInfo;
        }

    }
}
