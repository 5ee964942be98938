/*
 * Turns an XML file of received wireless M-Bus telegrams into equipment records, each carrying one
 * archive row plus version and serial-number settings. Load parses every Response element first.
 * It then decodes each telegram's hex identification and data blocks and maps manufacturer, device
 * type and version to an equipment type and archive type. It also checks the driver, usage state
 * and licence. Helpers choose the archive table, build header and value strings in tab and
 * form-feed framing, and decode each field from its data block. A bad telegram usually adds an
 * error record and the load moves on, but a licence refusal ends the load.
 */
using DevExpress.Xpo;
using Project_WMBus;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using ObvaTo.Drivers;

namespace ObvaTo.Drivers {
    /// <summary>
    /// Adapter that fills the inherited Equips list from the XML file; each Response yields either
    /// a working equipment record or an error record made by CreateErrorEquip.
    /// </summary>
    public class AsdpFile : AdapterFile {
        /// <summary>
        /// Parsed telegrams in file order; Load appends to this list and then walks all of it.
        /// </summary>
        private List<Response> Responses;

        public AsdpFile()
            : base() {
            this.Responses = new List<Response>();
        }

        /// <summary>
        /// Reads the stream, then handles each parsed response in order. It returns Ok even when
        /// telegrams became error records, and returns NoDataFound when the chosen table has no
        /// TableInfo, abandoning the rest.
        /// </summary>
        public override ErrorEnum Load(Session session, VspLicense license, CommonProperties commonProperties, Stream stream) {
            AsdvEquip equip = null;
            ArchiveTable archiveTable = null;
            // Expects a Responses child under the root element; ToList gathers all Response
            // elements before parsing, and a malformed TimeReceived aborts the load through
            // ParseExact in FromXml.
            foreach (var responseXml in XElement.Load(stream).Element("Responses").Elements("Response").ToList()) {
                this.Responses.Add(Response.FromXml(responseXml));
            }

            foreach (var response in this.Responses) {
                // Ident and Data are hex text; Ident fills the identification header, and Data is
                // split into data blocks that archive fields later pick by position.
                var identificator = Project_WMBus.wMBusModule.FillIdentificatorStruct(HexString.ToBytes(ref response.Ident));
                var vDBs = Project_WMBus.wMBusModule.FillVDBStructs(HexString.ToBytes(ref response.Data));

                // The bytes are copied before reversing so the identificator's own array is not
                // changed. On a little-endian machine the first stored byte becomes the high byte,
                // so {0x12, 0x34} reads as 0x1234.
                byte[] mid = new byte[identificator._ManufacturerID.Length];
                Array.Copy(identificator._ManufacturerID, mid, identificator._ManufacturerID.Length);
                Array.Reverse(mid);
                // The mask maps the signed 16-bit result onto 0..65535, e.g. -1 (0xFFFF) becomes
                // 65535; with device type and version it forms the lookup key.
                Tuple<Int32, Project_WMBus.wMBusModule.DeviceTypeCode, byte> idTuple = new Tuple<Int32, Project_WMBus.wMBusModule.DeviceTypeCode, byte>(BitConverter.ToInt16(mid, 0) & 0xffff, identificator._Type, identificator._Version);
                Tuple<EquipTypeCodeEnum, ArchiveTypeEnum> idTypes;
                // The key yields the equipment type code and the archive type that every later
                // helper uses.
                if (!WirelessHelper.EquipWirelessTypes.TryGetValue(idTuple, out idTypes)) {
                    this.Equips.Add(CreateErrorEquip(ErrorEnum.WirelessUnknownDriveType, string.Format("Неизвестный тип прибора. Код типа: {0}.", identificator._Type.GetDescription<Project_WMBus.wMBusModule.DeviceTypeCode>())));
                    // An unknown or unsupported type adds an error record and the load goes on
                    // with the next response in the file.
                    continue;
                }
                var equipType = idTypes.Item1;

                var equipTypeInfo = EquipTypeHelper.FindEquipType(equipType);
                if (equipTypeInfo == null) {
                    this.Equips.Add(CreateErrorEquip(ErrorEnum.WirelessUnknownDriveType, string.Format("Неизвестный тип прибора. Код типа: {0}.", (int)equipType)));
                    continue;
                }
                var archiveType = idTypes.Item2;

                var driver = DriverHelper.GetDriver(equipTypeInfo.Code);
                if (driver == null) {
                    this.Equips.Add(CreateErrorEquip(ErrorEnum.UnsupportedEquipType, string.Format("Неподдерживаемый тип прибора: \"{0}\".", equipTypeInfo.Name)));
                    continue;
                }

                // Outside debug mode, a type not in Release state passes only when it is in Debug
                // state and commonProperties allows debug equipment.
                if (!VspGlobal.IsDebug) {
                    if (driver.EquipTypeInfo.State != UsageStateEnum.Release) {
                        if (driver.EquipTypeInfo.State != UsageStateEnum.Debug || !commonProperties.AllowDebugEquips) {
                            this.Equips.Add(CreateErrorEquip(ErrorEnum.UnsupportedEquipType, string.Format("Неподдерживаемый тип прибора: \"{0}\".", equipTypeInfo.Name)));
                            continue;
                        }
                    }
                }

                // Unlike the checks above, a licence refusal returns at once: later responses are
                // not processed, while records already in Equips stay there.
                if (!VspLicenseHelper.IsAllowedEquipType(license, equipTypeInfo.Code, ConnectionTypeEnum.TCPServer)) {
                    this.Equips.Add(CreateErrorEquip(ErrorEnum.EquipTypeNotAvalable, string.Format("Тип прибора: \"{0}\".", equipTypeInfo.Name)));
                    return ErrorEnum.Ok;
                }

                EquipDef equipDef = new EquipDef();
                equipDef.BusAddress = driver.EquipTypeInfo.DefaultBusAddress;
                equipDef.EquipTypeCode = driver.EquipTypeInfo.Code;
                equip = new AsdvEquip(driver, equipDef);

                equip.SerialNumber = GetSerialNumber(identificator);

                string ver;
                if (GetVersion(equipType, identificator, out ver) != ErrorEnum.Ok) {
                    this.Equips.Add(CreateErrorEquip(ErrorEnum.WirelessUnknownDriveType, string.Format("Неизвестный тип прибора. Код типа: {0}.", (int)equipType)));
                    continue;
                }
                equip.Version = ver;

                // A fresh table for each telegram; its layout is the type's table whose time span
                // matches the archive type.
                archiveTable = new ArchiveTable();
                archiveTable.TableInfoBag = new TableInfoBag(equip.Driver.EquipTypeInfo.Tables[GetArchiveTableId(equipTypeInfo, archiveType)]);
                // Headers are the names of table fields having both StoreNatural and
                // DataTypeRealDevice, in the same filtered order that GetArchiveFieldIndex counts
                // in.
                archiveTable.ArchiveHeaders = ObvaTo.Data.ResponseData.GetValues(GetFieldNameString(equipTypeInfo, archiveType));

                var values = ObvaTo.Data.ResponseData.GetValues(GetArchiveString(equipTypeInfo, archiveType, archiveTable, response, vDBs));
                // The row timestamp is parsed from the first value, so the first filtered field
                // must hold a date in dd.MM.yyyy HH:mm:ss form; an empty or differently shaped
                // string makes ParseExact throw FormatException.
                archiveTable.Rows.Add(new ArchiveTableRow(new ArchiveTimeStamp(archiveTable.TableInfoBag.UsedSpan, DateTime.ParseExact(values[0], "dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)), values));

                RequestDef eqp = new RequestDef();

                // Version and serial number become setting responses keyed by the ParamId of the
                // type's settings named Version and SerialNumber, framed like the archive values.
                EquipSettingParam equipSettingParam = EquipTypeHelper.FindEquipType(equip.Driver.EquipTypeInfo.Code).EquipSettings.FindByName("Version");
                eqp.EquipId = 0;
                eqp.Result = ErrorEnum.Ok;
                eqp.ParamId = equipSettingParam.ParamId;
                eqp.Value = string.Format("\t{0}\f", ver);
                archiveTable.EquipSettingsResponses.Add(eqp);

                eqp = new RequestDef();
                equipSettingParam = EquipTypeHelper.FindEquipType(equip.Driver.EquipTypeInfo.Code).EquipSettings.FindByName("SerialNumber");
                eqp.EquipId = 0;
                eqp.Result = ErrorEnum.Ok;
                eqp.ParamId = equipSettingParam.ParamId;
                eqp.Value = string.Format("\t{0}\f", equip.SerialNumber);
                archiveTable.EquipSettingsResponses.Add(eqp);

                // The setting responses are handed to the equipment type as if read on connecting
                // to the device.
                EquipSettingProcessInfo info = new EquipSettingProcessInfo(EquipSettingProcessReasonEnum.ConnectToEquip, equip.EquipDef.Id, equip.EquipDef.Settings);
                equip.Driver.EquipTypeInfo.ProcessEquipSettingResponses(info, archiveTable.EquipSettingsResponses);

                if (equip == null) {
                    return ErrorEnum.CriticalComputerError;
                }

                // A missing table description stops the whole load with NoDataFound, even after
                // earlier telegrams succeeded.
                if (archiveTable.TableInfoBag.TableInfo == null) {
                    return ErrorEnum.NoDataFound;
                }

                // Table and equipment are added only after every step has passed, so a telegram
                // that fails earlier leaves no half-filled record.
                archiveTable.Error = ErrorEnum.Ok;
                equip.ArchiveTables.Add(archiveTable);
                this.Equips.Add(equip);
            }

            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Builds one framed row whose slots follow the header order; slots that no archive field
        /// fills stay empty strings. Each archive field names a data block by Offset and a byte
        /// count by Size.
        /// </summary>
        private string GetArchiveString(EquipTypeInfo equipTypeInfo, ArchiveTypeEnum archiveType, ArchiveTable archiveTable, Response response, wMBusModule.VDBStruct[] VDBs) {
            string data = string.Empty;
            // Picks the wireless archive description for this equipment code and archive type; its
            // Fields drive the decoding.
            var archive = (WirelessHelper.WirelessMBusEquipTypes.Where(c => c.Key == equipTypeInfo.Code && c.Value.ArchiveType == archiveType)).FirstOrDefault().Value;

            List<string> dataList = new List<string>();
            foreach (var s in archiveTable.ArchiveHeaders) {
                dataList.Add(string.Empty);
            }

            // Fields with an empty name are skipped.
            foreach (var field in archive.Fields) {
                if (field.Name == string.Empty) continue;
                var tableInfo = (equipTypeInfo.Tables.Where(c => c.Value.Span == ArchiveTimeSpan.ArchiveSpans[archive.ArchiveType])).FirstOrDefault();
                var tableField = tableInfo.Value.Fields.Where(t => t.Name == field.Name).FirstOrDefault();
                // The slot is the field's position among the filtered table fields, matching the
                // header order.
                int index = GetArchiveFieldIndex(equipTypeInfo, archiveType, tableField);

                // Если размер данных не подходит, и время - забиваем временем получения пакета
                if (field.DataTypeRealDevice.Size != VDBs[field.DataTypeRealDevice.Offset]._Data.Length) {
                    if (field.Store.DataType.Type == typeof(DateTime)) {
                        // The receive time keeps the clock time of its stored offset; non-date
                        // fields with a size mismatch stay empty.
                        dataList[index] = response.TimeReceived.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu);
                    }
                } else {
                    // Заполняем согласно размеру используемых данных
                    byte[] check = new byte[field.DataTypeRealDevice.Size];
                    // Offset selects which data block, not a byte position; only the first Size
                    // bytes of that block are copied.
                    Array.Copy(VDBs[field.DataTypeRealDevice.Offset]._Data, 0, check, 0, check.Length);
                    // Формируем исходные данные
                    object val = null;
                    if (field.Store.DataType.Type == typeof(DateTime)) {
                        val = wMBusModule.TypeIToDateTime(check);
                    } else if (field.Store.DataType.Type == typeof(Int64?)) {
                        // BitConverter reads in machine byte order; store types other than
                        // DateTime and these three integers leave val null.
                        val = BitConverter.ToInt64(check, 0);
                    } else if (field.Store.DataType.Type == typeof(Int32?)) {
                        val = BitConverter.ToInt32(check, 0);
                    } else if (field.Store.DataType.Type == typeof(Int16?)) {
                        val = BitConverter.ToInt16(check, 0);
                    }

                    if (field.DataTypeRealDevice.Bag != null) {
                        var extension = (WirelessRealDeviceExtension)field.DataTypeRealDevice.Bag;
                        // Extracts a bit field: with val 0x1234, Mask 0x0F00 and Shift 8, (0x1234
                        // & 0x0F00) >> 8 gives 2, and the result is an Int32.
                        val = ((Int32)Convert.ChangeType(val, TypeCode.Int32) & extension.Mask) >> extension.Shift;
                    }

                    // Если конечная единица измерения поля архива определена - а она должна быть определена всегда
                    if (field.Settings != null) {
                        // Получаем единицы измерения поля устройства
                        var sourceType = ((equipTypeInfo.Tables[GetArchiveTableId(equipTypeInfo, archiveType)].Fields.Where(c => c.Name == field.Name)).FirstOrDefault().Settings.MeasureUnit);
                        // Конвертим данные
                        var sourceVal = (Double)Convert.ChangeType(val, TypeCode.Double);
                        // ConvertTo runs on the archive field's target unit with the device table
                        // field's unit as source, and its result replaces val.
                        val = field.Settings.MeasureUnit.ConvertTo(sourceVal, sourceType);
                    }
                    // Passing true lets any conversion failure propagate, e.g. a null val throwing
                    // from ToString.
                    dataList[index] = ConvertDataValueToStrValue(val, true);
                }
            }

            // Every slot, empty ones included, is wrapped as tab, value, form feed, so the value
            // count matches the header count.
            foreach (var str in dataList) {
                data += string.Format("\t{0}\f", str);
            }
            return data;
        }

        /// <summary>
        /// Конвертирует значение поля данных в принятом архиве в строку. 
        /// </summary>
        protected string ConvertDataValueToStrValue(object dataValue, bool throwOnError) {
            // Dates use the Russian-culture format used for timestamps elsewhere; other values use
            // their own ToString. Cancellation exceptions always propagate, other failures only
            // when throwOnError is set, and otherwise null is returned.
            try {
                string val;
                if (dataValue is DateTime) {
                    val = ((DateTime)dataValue).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu);
                } else {
                    val = dataValue.ToString();
                }
                return val;
            } catch (Exception e) {
                if (VspCommonHelper.IsCancelException(e)) {
                    throw;
                }
                if (throwOnError) {
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Concatenates the filtered field names in table order, each framed as tab, name, form
        /// feed; this order defines the slots of every row.
        /// </summary>
        private string GetFieldNameString(EquipTypeInfo equipTypeInfo, ArchiveTypeEnum archiveType) {
            string data = string.Empty;
            foreach (var strContent in equipTypeInfo.Tables[GetArchiveTableId(equipTypeInfo, archiveType)].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null)) {
                data += string.Format("\t{0}\f", strContent.Name);
            }

            return data;
        }

        /// <summary>
        /// Counts the filtered fields before the one equal to fieldInfo under ==. If none matches,
        /// the result equals the filtered count, one past the last slot, and assigning at that
        /// index throws ArgumentOutOfRangeException.
        /// </summary>
        private int GetArchiveFieldIndex(EquipTypeInfo equipTypeInfo, ArchiveTypeEnum archiveType, TableFieldInfo fieldInfo) {
            int i = 0;
            foreach (var field in equipTypeInfo.Tables[GetArchiveTableId(equipTypeInfo, archiveType)].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null)) {
                if (field == fieldInfo)
                    break;

                i++;
            }
            return i;
        }

        /// <summary>
        /// Finds the archive description, then the first non-null table whose span matches that
        /// archive type's span, and returns its ParamId, which callers use as the key into
        /// equipTypeInfo.Tables.
        /// </summary>
        private int GetArchiveTableId(EquipTypeInfo equipTypeInfo, ArchiveTypeEnum archiveType) {
            var archive = (WirelessHelper.WirelessMBusEquipTypes.Where(c => c.Key == equipTypeInfo.Code && c.Value.ArchiveType == archiveType)).FirstOrDefault().Value;
            var id = (equipTypeInfo.Tables.Where(c => c.Value != null && c.Value.Span == ArchiveTimeSpan.ArchiveSpans[archive.ArchiveType])).FirstOrDefault().Value.ParamId;

            return id;
        }

        private ErrorEnum GetVersion(EquipTypeCodeEnum equipType, wMBusModule.IdentificatorStruct identificator, out string version) {
            // Версию получаем из установленного шаблона версий, который содержит основную часть, а затем добавляем версию, полученную от устройства
            if (!WirelessHelper.EquipWirelessVersions.TryGetValue(equipType, out version)) {
                return ErrorEnum.WirelessUnknownDriveType;
            }
            // The device version byte is appended in decimal: a template "X" with version 0x0A
            // gives "X10".
            version = version + identificator._Version.ToString();

            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Takes the first four bytes of the ident number. Identifiers accepted by IsNewManufIdent
        /// are written as hex in stored order. Others are reversed and read as a signed Int32, so
        /// on a little-endian machine {0x78, 0x56, 0x34, 0x12} gives 0x78563412, written as
        /// 2018915346.
        /// </summary>
        private string GetSerialNumber(wMBusModule.IdentificatorStruct identificator) {
            byte[] serial = new byte[4];
            Array.Copy(identificator._IdentNumber, 0, serial, 0, serial.Length);

            if (VzljotwMBusDevices.IsNewManufIdent(identificator._Identificator)) {
                IEnumerable<byte> serialBytes = serial;
                return HexString.FromBytes(ref serialBytes);
            } else {
                Array.Reverse(serial);
                return BitConverter.ToInt32(serial, 0).ToString();
            }
        }

    }

    /// <summary>
    /// One received telegram: receive time, hex identification header and hex data blocks.
    /// </summary>
    public class Response {
        public DateTimeOffset TimeReceived;
        public string Ident;
        public string Data;
        public static Response FromXml(XElement xObject) {
            // Rejects any element not named Response, using its local name as the message.
            if (xObject.Name != "Response") throw new ArgumentException(xObject.Name.LocalName);
            Response result = new Response();
            XElement xAtt;
            // Parsed with invariant culture, expecting seven fractional digits and the literal UTC
            // before the offset. A missing element leaves its field at the default:
            // DateTimeOffset.MinValue for the time, null for Ident and Data.
            if ((xAtt = xObject.Element("TimeReceived")) != null) result.TimeReceived = DateTimeOffset.ParseExact(xAtt.Value, "dd.MM.yyyy HH:mm:ss.fffffff \"UTC\"zzz", System.Globalization.CultureInfo.InvariantCulture);
            if ((xAtt = xObject.Element("Ident")) != null) result.Ident = xAtt.Value;
            if ((xAtt = xObject.Element("Data")) != null) result.Data = xAtt.Value;
            return result;
        }
    }
}
