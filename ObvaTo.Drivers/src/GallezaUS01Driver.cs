/*
 * Builds requests and decodes replies for this meter, which is reached either through a parent
 * GallezaModBusRTUDriver or directly. With such a parent, OnProcessRequest picks a branch by
 * function number or parameter number and builds register reads or archive frames from the bus
 * address. OnProcessResponse picks the matching branch to decode the reply, often handing one or
 * both steps to the parent driver. The function-17 identification runs in three stages: partial
 * results are kept in EquipTask.Tag, and the response handler calls OnProcessRequest again until
 * all three values are read. Without such a parent, a one-byte request is sent and the value is
 * read from the reply at ReadCode as the configured data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using static Project_WMBus.wMBusModule;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Driver for the US-01 meter. With a GallezaModBusRTUDriver parent, requests and replies go
    /// through that parent. Without one, the device is addressed directly.
    /// </summary>
    public class GallezaUS01Driver : Driver
    {
        public static bool RoleDevicesLoaded = false;
        public GallezaUS01Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Hands completion to the parent equip's driver, which built the frame; without a parent
        /// this override does nothing with the data.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (this.Equip.Parent != null)
            {
                this.Equip.Parent.Driver.DoCompleteRequestData(data);
                return;
            }
        }

        /// <summary>
        /// With a parent, the reply is checked by CheckResponseInternal against the parent equip
        /// instead of this one; otherwise the base check applies.
        /// </summary>
        protected override ErrorEnum CheckResponse(EquipRequest equipRequest)
        {
            if (this.Equip.Parent != null)
            {
                return this.CheckResponseInternal(equipRequest, this.Equip.Parent);
            }
            return base.CheckResponse(equipRequest);
        }

        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // A write task that carries no value is rejected before any routing, so this rule
            // holds on both the parent and the direct path.
            if ((data.EquipTask.RequestType == RequestTypeEnum.Write) && (data.EquipTask.ValueWrite == null))
            {
                data.Error = ErrorEnum.Exception;
                return;
            }
            // Branches below are tried in order: function 17 first, then parameter numbers 1040,
            // 1050 and 1100 whatever their function, then functions 3 and 4, then 65; anything
            // else fails. A parameter 1040 read with function 3 therefore takes the 1040 branch,
            // not the plain forwarding one.
            var parentRTU = this.Equip?.Parent?.Driver as GallezaModBusRTUDriver;
            if (parentRTU != null)
            {
                if (data.EquipTask.ReqParam.FunctionNumber == 17)
                {
                    // Bus addresses 1 to 32 become register offsets 0 to 31; address 0 would give
                    // offset -1, so anything outside the range fails before a register number is
                    // computed.
                    if ((this.Equip.EquipDef.BusAddress < 1) || (32 < this.Equip.EquipDef.BusAddress))
                    {
                        data.Error = ErrorEnum.Exception;
                        return;
                    }
                    // Each stage reads one register with function 3 from its own base, offset by
                    // the bus address: address 3 in stage 0 reads 16399 + 2 = 16401.
                    // OnProcessResponse advances Stage and calls back here for stages 1 and 2.
                    switch (data.EquipTask.Stage)
                    {
                        case 0:
                            data.RequestData = parentRTU.ReadRegisterRequest(3, (ushort)(16399 + (this.Equip.EquipDef.BusAddress - 1)), 1);
                            break;
                        case 1:
                            data.RequestData = parentRTU.ReadRegisterRequest(3, (ushort)(69 + (this.Equip.EquipDef.BusAddress - 1)), 1);
                            break;
                        case 2:
                            data.RequestData = parentRTU.ReadRegisterRequest(3, (ushort)(19 + (this.Equip.EquipDef.BusAddress - 1)), 1);
                            break;
                        // Any other stage lies outside the three-step sequence and fails.
                        default:
                            data.Error = ErrorEnum.Exception;
                            return;
                    }
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                if (data.EquipTask.ReqParam.ParamNumber == 1040)
                {
                    if ((this.Equip.EquipDef.BusAddress < 1) || (32 < this.Equip.EquipDef.BusAddress))
                    {
                        data.Error = ErrorEnum.Exception;
                        return;
                    }
                    int regCount = VspCommonHelper.GetDataSizeByTypeCode(TypeCode.UInt64);
                    // Converts a byte size to a count of 16-bit registers, rounding up: 8 bytes
                    // give 4 registers and 5 bytes give 3. A size of 0 gives 0 registers, which is
                    // refused below.
                    regCount = (regCount % 2 == 0) ? regCount >> 1 : (regCount + 1) >> 1;
                    if (regCount == 0)
                    {
                        data.Error = ErrorEnum.Exception;
                        return;
                    }

                    // Each address owns four registers here, so address 3 starts at 33100 + 2 * 4
                    // = 33108.
                    int regNumb = 33100 + (this.Equip.EquipDef.BusAddress - 1) * 4;
                    data.RequestData = parentRTU.ReadRegisterRequest((byte)data.EquipTask.ReqParam.FunctionNumber, (ushort)regNumb, (ushort)regCount);
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                if (data.EquipTask.ReqParam.ParamNumber == 1050)
                {
                    if ((this.Equip.EquipDef.BusAddress < 1) || (32 < this.Equip.EquipDef.BusAddress))
                    {
                        data.Error = ErrorEnum.Exception;
                        return;
                    }
                    // Same rounding as for 1040, but the size comes from the parameter's
                    // configured data type, so a type whose size is 0 fails.
                    int regCount = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                    regCount = (regCount % 2 == 0) ? regCount >> 1 : (regCount + 1) >> 1;
                    if (regCount == 0)
                    {
                        data.Error = ErrorEnum.Exception;
                        return;
                    }

                    // Two registers per address here, so address 3 starts at 32780 + 2 * 2 =
                    // 32784.
                    int regNumb = 32780 + (this.Equip.EquipDef.BusAddress - 1) * 2;
                    data.RequestData = parentRTU.ReadRegisterRequest((byte)data.EquipTask.ReqParam.FunctionNumber, (ushort)regNumb, (ushort)regCount);
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                if (data.EquipTask.ReqParam.ParamNumber == 1100)//2:0xD1:0x41
                {
                    if ((this.Equip.EquipDef.BusAddress < 1) || (32 < this.Equip.EquipDef.BusAddress))
                    {
                        data.Error = ErrorEnum.Exception;
                        return;
                    }
                    // The frame is a zero byte and function byte 65, then the archive fields
                    // appended by the parent, then two zero bytes at the end.
                    var data1 = new List<byte>();
                    data1.Add(0x00);
                    data1.Add(65);

                    // ReadCode is set on a clone, which goes to FillRequestReadArchive in place of
                    // ReqParam; address 1 gives 128 and address 32 gives 159, both within a byte.
                    var param = (ParamDef)data.EquipTask.ReqParam.Clone();
                    param.ReadCode = (byte)(this.Equip.EquipDef.BusAddress - 1 + 128);

                    // This branch uses the current time as the row key, together with the task's
                    // stage.
                    parentRTU.FillRequestReadArchive(data1, data.EquipTask.Stage, param, new TableKey(DateTime.Now));
                    data1.Add(0x00);
                    data1.Add(0x00);
                    data.RequestData = data1.ToArray();
                    data.Error = ErrorEnum.Ok;
                    return;
                }

                // Plain register reads need no address mapping, so the parent builds the whole
                // request.
                if ((data.EquipTask.ReqParam.FunctionNumber == 3) || (data.EquipTask.ReqParam.FunctionNumber == 4))//2:0x03
                {
                    parentRTU.DoProcessRequest(data);
                    return;
                }
                if (data.EquipTask.ReqParam.FunctionNumber == 65)//2:0x41
                {
                    if ((this.Equip.EquipDef.BusAddress < 1) || (32 < this.Equip.EquipDef.BusAddress))
                    {
                        data.Error = ErrorEnum.Exception;
                        return;
                    }
                    // Archive structure requests go to the parent unchanged; the structure itself
                    // is answered locally in OnProcessResponse.
                    if (this.IsGetArchiveStructure(data))
                    {
                        parentRTU.DoProcessRequest(data);
                        return;
                    }
                    var data1 = new List<byte>();
                    data1.Add(0x00);
                    data1.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

                    var param = (ParamDef)data.EquipTask.ReqParam.Clone();
                    // Unlike the 1100 branch, ReadCode here is the plain offset 0 to 31, and the
                    // row key comes from the task rather than the current time.
                    param.ReadCode = (byte)(this.Equip.EquipDef.BusAddress - 1);

                    parentRTU.FillRequestReadArchive(data1, data.EquipTask.Stage, param, data.EquipTask.RowKey);
                    data1.Add(0x00);
                    data1.Add(0x00);
                    data.RequestData = data1.ToArray();
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                data.Error = ErrorEnum.Exception;
                return;
            }

            // Reached when there is no parent or the parent's driver is not a
            // GallezaModBusRTUDriver; the request is then a single zero byte.
            var data2 = new List<byte>();
            data2.Add(0x00);
            data.RequestData = new byte[data2.Count];
            data2.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Same parent test as in OnProcessRequest, so each reply is decoded by the branch that
            // built its request.
            var parentRTU = this.Equip?.Parent?.Driver as GallezaModBusRTUDriver;
            if (parentRTU != null)
            {
                if (data.EquipTask.ReqParam.FunctionNumber == 17)
                {
                    // A reply with bit 0x80 of byte 1 set is an error, and byte 2 is added to
                    // ErrorEnum.Error so the device's code reaches the caller. Reading bytes 1 and
                    // 2 needs a reply of at least three bytes.
                    if ((data.ResponseData[1] & 0x80) > 0)
                    {
                        data.Error = ErrorEnum.Error + data.ResponseData[2];
                        return;
                    }
                    // Stage results accumulate in Tag as a list: stage 0 adds a ushort and stages
                    // 1 and 2 add a byte each, giving [ushort, byte, byte] for the lookup below.
                    var ld = data.EquipTask.Tag as List<object>;
                    if (ld == null)
                    {
                        data.EquipTask.Tag = ld = new List<object>();
                    }
                    switch (data.EquipTask.Stage)
                    {
                        case 0:
                            // Register bytes arrive high byte first; reversing them lets
                            // BitConverter on a little-endian platform read 0x12 0x34 as 0x1234.
                            ld.Add((ushort)BitConverter.ToUInt16(parentRTU.GetClearedData(data).Reverse().ToArray(), 0));
                            break;
                        case 1:
                        case 2:
                            // Only the low byte, index 1 of the cleared register data, is kept.
                            ld.Add((byte)parentRTU.GetClearedData(data)[1]);
                            break;
                    }

                    // The same data object drives the next request: Stage moves to 1 or 2 and
                    // OnProcessRequest rebuilds RequestData, so this reply does not finish the
                    // task.
                    if (data.EquipTask.Stage < 2)
                    {
                        data.EquipTask.Stage++;
                        this.OnProcessRequest(data);
                        return;
                    }

                    // The casts depend on the element order set by the stages; the type found from
                    // these three values must match the one configured for this equip.
                    var uwv = EquipTypeHelper.FindWMBusEquipType((ushort)ld[0], (byte)ld[1], (byte)ld[2]);
                    if (uwv == null)
                    {
                        data.Error = ErrorEnum.WM_ErrEquipTypeNotFound;
                        return;
                    }
                    if (uwv.EquipTypeCode != this.Equip.EquipDef.EquipTypeCode)
                    {
                        data.Error = ErrorEnum.WM_ErrEquipTypeDeffer;
                        return;
                    }
                    // The value is a tab, the version, a form feed, a tab, the unit name and a
                    // form feed.
                    data.Value = string.Format("\t{0}\f\t{1}\f", uwv.VersionString, MeasureUnitHelper.MeasureUnitToString((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode));
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                if (data.EquipTask.ReqParam.ParamNumber == 1040)
                {
                    // The parent decodes the value first. It counts as found only when there is
                    // exactly one value whose first sub-value parses as a UInt64 above zero; "0",
                    // an empty or unparsable value, or two values all end as WM_ErrEquipNotFound
                    // with Value cleared.
                    parentRTU.DoProcessResponse(data);
                    bool ok = true;
                    if ((data.Error == ErrorEnum.Ok) && (!StringHelper.IsNullOrWhiteSpace(data.Value)))
                    {
                        var pd1 = ResponseData.GetValues(data.Value);
                        if ((pd1.Length == 1) && (!StringHelper.IsNullOrWhiteSpace(pd1[0])))
                        {
                            pd1 = ResponseData.GetSubValues(pd1[0]);
                            if ((UInt64.TryParse(pd1[0], out ulong snTry)) && (snTry > 0))
                                ok = false;
                        }
                    }
                    if (ok)
                    {
                        data.Error = ErrorEnum.WM_ErrEquipNotFound;
                        data.Value = null;
                    }
                    return;
                }
                if (data.EquipTask.ReqParam.ParamNumber == 1050)
                {
                    parentRTU.DoProcessResponse(data);
                    return;
                }
                if (data.EquipTask.ReqParam.ParamNumber == 1100)//2:0xD1:0x41
                {
                    // This branch does not pass the device's error code through; any error reply
                    // becomes a table-format error.
                    if ((data.ResponseData[1] & 0x80) > 0)
                    {
                        data.Error = ErrorEnum.WM_ErrFormatTableData;
                        return;
                    }
                    // A byte 2 below 0x15 is taken as a reply too short to hold identification and
                    // records.
                    if (data.ResponseData[2] < 0x15)
                    {
                        data.Error = ErrorEnum.WM_DriverNotHaveTableData;
                        return;
                    }
                    // The eight bytes from offset 11 hold the identification; the manufacturer ID
                    // is reversed before BitConverter reads it as a ushort.
                    var idS = Project_WMBus.wMBusModule.FillIdentificatorStruct(data.ResponseData.Skip(11).Take(8).ToArray());
                    var uwv = EquipTypeHelper.FindWMBusEquipType(BitConverter.ToUInt16(idS._ManufacturerID.Reverse().ToArray(), 0), idS._Type, idS._Version);
                    if (uwv == null)
                    {
                        data.Error = ErrorEnum.WM_ErrEquipTypeNotFound;
                        return;
                    }
                    if (uwv.EquipTypeCode != this.Equip.EquipDef.EquipTypeCode)
                    {
                        data.Error = ErrorEnum.WM_ErrEquipTypeDeffer;
                        return;
                    }
                    //WMBUS
                    var VDBStructs = Project_WMBus.wMBusModule.FillVDBStructs(data.ResponseData.Skip(19).Take(data.ResponseData.Length - 21).ToArray());
                    // Records are parsed from offset 19 up to the last two bytes, which are left
                    // out: a 40-byte reply gives 40 - 21 = 19 bytes, indices 19 to 37.
                    if (VDBStructs.Length == 0)
                    {
                        data.Error = ErrorEnum.WM_DriverNotHaveTableData;
                        return;
                    }
                    // Format picks which record to report, taking the first one with the given VIF
                    // and extensions. Its data is read as UInt64 for Wh, UInt16 for format 5 and
                    // UInt32 otherwise; BitConverter throws if _Data is shorter than that width.
                    switch (data.EquipTask.ReqParam.Format)
                    {
                        case (int)WMFrameFormatEnum.Wh:
                            var rvWh = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.T0_EnergyWh) && (c._VIFEs.Length == 0)));
                            if (rvWh != null)
                                data.Value = string.Format("\t{0}\f\t{1}\f", BitConverter.ToUInt64(rvWh._Data, 0), MeasureUnitHelper.MeasureUnitToString((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode));
                            break;
                        case (int)WMFrameFormatEnum.J:
                            var rvJ = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.T3_EnergyJ) && (c._VIFEs.Length == 0)));
                            if (rvJ != null)
                                data.Value = string.Format("\t{0}\f\t{1}\f", BitConverter.ToUInt32(rvJ._Data, 0), MeasureUnitHelper.MeasureUnitToString((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode));
                            break;
                        case (int)WMFrameFormatEnum.m3:
                            var rvV = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.V0_Volume) && (c._VIFEs.Length == 0)));
                            if (rvV != null)
                                data.Value = string.Format("\t{0}\f\t{1}\f", BitConverter.ToUInt32(rvV._Data, 0), MeasureUnitHelper.MeasureUnitToString((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode));
                            break;
                        case (int)WMFrameFormatEnum.m3h:
                            var rvV2 = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.V4) && (c._VIFEs.Length == 0)));
                            if (rvV2 != null)
                                data.Value = string.Format("\t{0}\f\t{1}\f", BitConverter.ToUInt32(rvV2._Data, 0), MeasureUnitHelper.MeasureUnitToString((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode));
                            break;
                        case 5:
                            var rvL = VDBStructs.FirstOrDefault(c => (((int)c._VIF._UnitAndMultiplier == 0xFD) && (c._VIFEs.Length == 1) && (c._VIFEs[0]._UnitAndMultiplier == 23)));
                            if (rvL != null)
                                data.Value = string.Format("\t{0}\f\t{1}\f", BitConverter.ToUInt16(rvL._Data, 0), MeasureUnitHelper.MeasureUnitToString((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode));
                            break;
                        case 6:
                            var rvL1 = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.V0_Volume) && (c._VIFEs.Length == 1) && (c._VIFEs[0]._UnitAndMultiplier == 60)));
                            if (rvL1 != null)
                                data.Value = string.Format("\t{0}\f\t{1}\f", BitConverter.ToUInt32(rvL1._Data, 0), MeasureUnitHelper.MeasureUnitToString((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode));
                            break;
                        // An unsupported format leaves Value null, which ends below as
                        // WM_ErrFormatTableData.
                        default:
                            data.Value = null;
                            break;
                    }
                    if (data.Value != null)
                    {
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                    data.Error = ErrorEnum.WM_ErrFormatTableData;
                    return;
                }



                // Register replies for functions 2, 3 and 4 are decoded entirely by the parent.
                if ((data.EquipTask.ReqParam.FunctionNumber == 2) || (data.EquipTask.ReqParam.FunctionNumber == 3) || (data.EquipTask.ReqParam.FunctionNumber == 4))//2:0x03
                {
                    parentRTU.DoProcessResponse(data);
                    return;
                }
                if (data.EquipTask.ReqParam.FunctionNumber == 65)//2:0x41
                {
                    if ((data.ResponseData[1] & 0x80) > 0)
                    {
                        // An error reply with code 0x03 becomes an empty row: the contract row key
                        // plus the parent's no-data strings, reported as Ok. Other codes are added
                        // to ErrorEnum.Error.
                        if (data.ResponseData[2] == 0x03)
                        {
                            data.TableKey = data.EquipTask.GetContractRowKey();
                            data.Value = DriverHelper.SetFramesAndJoin(parentRTU.GetStringsNoData(data.TableKey));
                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                        data.Error = ErrorEnum.Error + data.ResponseData[2];
                        return;
                    }
                    // The structure reply is built from this equip type's table definition, and no
                    // reply bytes are read.
                    if (this.IsGetArchiveStructure(data))
                    {
                        data.Value = DriverHelper.SetFramesAndJoin(this.GetTableFieldNames(this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id], false));
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                    if (data.ResponseData[2] < 0x15)
                    {
                        data.Error = ErrorEnum.WM_DriverNotHaveTableData;
                        return;
                    }
                    else if ((data.EquipTask.RowKey.Type != TableKeyTypeEnum.Raw) || (data.EquipTask.TimeStampNextRow == ArchiveTimeStamp.Empty))
                    {
                        // Decoding a row needs a raw row key and a non-empty next-row time stamp.
                        data.Error = ErrorEnum.ErrorNotEqualTimeStampArchive;
                        return;
                    }
                    // Bytes 3 to 6 hold a big-endian Unix time, so 00 00 0E 10 becomes 3600.
                    uint dataTime = BitConverter.ToUInt32(data.ResponseData.Skip(3).Take(4).Reverse().ToArray(), 0);
                    DateTime rowTime = EquipTypeHelper.UnixTimeStampToDateTime(dataTime);
                    // A zero time, missing table info, an empty span, or a row whose
                    // ArchiveTimeStamp differs from TimeStampRow all give a no-data row under the
                    // contract key, not an error.
                    if ((dataTime == 0) || (data.EquipTask.TableInfo == null) ||
                        (data.EquipTask.TableInfo.Span == ArchiveTimeSpan.Empty) ||
                        (new ArchiveTimeStamp(data.EquipTask.TableInfo.Span, rowTime, null) != data.EquipTask.TimeStampRow))
                    {
                        data.TableKey = data.EquipTask.GetContractRowKey();
                        data.Value = DriverHelper.SetFramesAndJoin(parentRTU.GetStringsNoData(data.TableKey));
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                    //WMBUS
                    var idS = Project_WMBus.wMBusModule.FillIdentificatorStruct(data.ResponseData.Skip(11).Take(8).ToArray());

                    var uwv = EquipTypeHelper.FindWMBusEquipType(BitConverter.ToUInt16(idS._ManufacturerID.Reverse().ToArray(), 0), idS._Type, idS._Version);
                    // Unlike the 1100 branch, an unknown or different meter type here gives a
                    // no-data row instead of an error.
                    if ((uwv == null) || (uwv.EquipTypeCode != this.Equip.EquipDef.EquipTypeCode))
                    {
                        data.TableKey = data.EquipTask.GetContractRowKey();
                        data.Value = DriverHelper.SetFramesAndJoin(parentRTU.GetStringsNoData(data.TableKey));
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                    var VDBStructs = Project_WMBus.wMBusModule.FillVDBStructs(data.ResponseData.Skip(19).Take(data.ResponseData.Length - 21).ToArray());
                    if (VDBStructs.Length == 0)
                    {
                        data.Error = ErrorEnum.WM_DriverNotHaveTableData;
                        return;
                    }
                    // The serial number is the first Wh record without extensions, read as UInt64.
                    // No such record gives WM_ErrEquipTypeDeffer; a serial that EqualSerialNumbers
                    // reports as different gives a no-data row.
                    var rvSN = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.T0_EnergyWh) && (c._VIFEs.Length == 0)));
                    if (rvSN == null)
                    {
                        data.Error = ErrorEnum.WM_ErrEquipTypeDeffer;
                        return;
                    }
                    else
                    {
                        ulong sns = BitConverter.ToUInt64(rvSN._Data, 0);
                        if (EquipTypeInfo.EqualSerialNumbers(this.EquipTypeInfo.SerialNumberType, this.Equip.EquipDef.SerialNumber, sns.ToString()) == false)
                        {
                            data.TableKey = data.EquipTask.GetContractRowKey();
                            data.Value = DriverHelper.SetFramesAndJoin(parentRTU.GetStringsNoData(data.TableKey));
                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                    }

                    // The row is keyed by the reply's own time, and the first column is that time
                    // in dd.MM.yyyy HH:mm:ss under VspGlobal.CultureRu.
                    data.TableKey = new TableKey(rowTime);
                    data.Value = "\t" + data.TableKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\f";
                    // Columns are appended in a fixed order: volume, volume with extension 60, J
                    // energy, V4, then the 0xFD record with extension 23. A missing record adds no
                    // column, so every later value moves one column earlier.
                    var rvWh = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.V0_Volume) && (c._VIFEs.Length == 0)));
                    if (rvWh != null)
                        data.Value += string.Format("\t{0}\f", BitConverter.ToUInt32(rvWh._Data, 0));
                    var rvWhS = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.V0_Volume) && (c._VIFEs.Length == 1) && (c._VIFEs[0]._UnitAndMultiplier == 60)));
                    if (rvWhS != null)
                        data.Value += string.Format("\t{0}\f", BitConverter.ToUInt32(rvWhS._Data, 0));
                    var rvV0 = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.T3_EnergyJ) && (c._VIFEs.Length == 0)));
                    if (rvV0 != null)
                        data.Value += string.Format("\t{0}\f", BitConverter.ToUInt32(rvV0._Data, 0));
                    var rvV4 = VDBStructs.FirstOrDefault(c => ((c._VIF._UnitAndMultiplier == PrimaryVIFCode.V4) && (c._VIFEs.Length == 0)));
                    if (rvV4 != null)
                        data.Value += string.Format("\t{0}\f", BitConverter.ToUInt32(rvV4._Data, 0));
                    var rvVL = VDBStructs.FirstOrDefault(c => (((int)c._VIF._UnitAndMultiplier == 0xFD) && (c._VIFEs.Length == 1) && (c._VIFEs[0]._UnitAndMultiplier == 23)));
                    if (rvVL != null)
                        data.Value += string.Format("\t{0}\f", BitConverter.ToUInt16(rvVL._Data, 0));
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                // Any other function number with a parent gives WM_DriverNotHaveTableData.
                data.Error = ErrorEnum.WM_DriverNotHaveTableData;
                return;
            }

            // Direct path: reply byte 3 must be 0x73; otherwise the reply is treated as not
            // matching, with an empty Value.
            var typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
            object value = null;
            if (data.ResponseData[3] != 0x73)
            {
                data.Error = ErrorEnum.WM_ErrEquipNotMatchRequest;
                data.Value = String.Empty;
                return;
            }
            // Function 17 returns a fixed model name without reading any data bytes.
            if (data.EquipTask.ReqParam.FunctionNumber == 17)
            {
                data.Value = String.Format("\t{0}\f", "GALLEZA US-01");
                data.Error = ErrorEnum.Ok;
                return;
            }
            // Format 2 reverses the 8 bytes at ReadCode inside ResponseData before GetRawDataValue
            // reads them; ReadCode + 8 must not exceed the reply length, or Array.Reverse throws.
            if (data.EquipTask.ReqParam.Format == 2)
            {
                Array.Reverse(data.ResponseData, data.EquipTask.ReqParam.ReadCode, 8);
            }
            value = VspCommonHelper.GetRawDataValue(data.ResponseData, data.EquipTask.ReqParam.ReadCode, typeCode);

            if (value == null)
            {
                data.Error = ErrorEnum.WM_ErrFormatParamData;
                data.Value = String.Empty;
                return;
            }
            // A value without a known measure unit fails as a parameter not found, with an empty
            // Value.
            var measure = this.GetMeasureUnitInfo(data);
            if (measure == null)
            {
                data.Error = ErrorEnum.WM_ErrParamNotFoundInDriver;
                data.Value = String.Empty;
                return;
            }
            else
            {
                // Value and unit share one field here (tab, value, tab, unit, form feed), unlike
                // the parent branches, where each item ends with its own form feed.
                data.Value = String.Format("\t{0}\t{1}\f", value.ToString(), measure.Name);
            }
            data.Error = ErrorEnum.Ok;
        }
    }
}
