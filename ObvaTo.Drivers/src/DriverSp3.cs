/*
 * Adapts a family of serial metering devices to the generic Driver pipeline by choosing one
 * Sp3Driver implementation per equipment type code and routing request building and response
 * parsing through an EquipManagerDotNet kept on each task. A request is built by OnProcessRequest,
 * which asks the manager for the raw bytes, and finished in OnCompleteRequestData, which writes
 * the bus address, the checksum and any ModBus ASCII or PPP framing. A response goes the other way
 * in OnProcessResponse: framing is removed first, then the bytes go straight to the manager or,
 * for parse-only tasks, through OnProcessResponseAsd, which cuts a stored row into per-stage
 * slices and parses them one at a time. The other overrides tune serial port settings around
 * sending, including a parity switch after the first byte for some types, and let one type decide
 * whether an error stops a request.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers.Ports;
using ObvaTo.Drivers.ObvaTo3;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Nearly all behaviour branches on EquipTypeInfo.Code. The code given at construction fixes
    /// both driverDotNet and every later switch, so a new device type usually needs a case in the
    /// constructor and in each switch that should treat it specially.
    /// </summary>
    public class DriverSp3 : Driver
    {
        /// <summary>
        /// Created once in the constructor and passed to each EquipManagerDotNet built for a task,
        /// so all tasks of this driver share this one instance. It stays null when the type code
        /// has no case in the constructor.
        /// </summary>
        private readonly Sp3Driver driverDotNet;

        /// <summary>
        /// Several codes share one implementation; for example, TSRV_020_021 and TSRV_022_023 both
        /// get Sp3Driver_Tsrv020. A code with no case, such as Ursv_neznam5, which only appears in
        /// OnProcessResponseAsd, leaves driverDotNet null. Tasks of that type then end with
        /// RequestDataNotCreated unless their EquipManager was already set.
        /// </summary>
        public DriverSp3(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
            switch (equipTypeInfo.Code)
            {
                case EquipTypeCodeEnum.TSRV_010:
                case EquipTypeCodeEnum.Tsrv011:
                    driverDotNet = new Sp3Driver_Tsrv010();
                    break;
                case EquipTypeCodeEnum.TSRV_010M:
                    driverDotNet = new Sp3Driver_Tsrv010m();
                    break;
                case EquipTypeCodeEnum.TSRV_020_021:
                case EquipTypeCodeEnum.TSRV_022_023:
                    driverDotNet = new Sp3Driver_Tsrv020();
                    break;
                case EquipTypeCodeEnum.TSRV_024:
                    driverDotNet = new Sp3Driver_Tsrv024();
                    break;
                case EquipTypeCodeEnum.TSRV_024M:
                    driverDotNet = new Sp3Driver_Tsrv024m();
                    break;
                case EquipTypeCodeEnum.TSRV_024M_Plus:
                    driverDotNet = new Sp3Driver_Tsrv024m_plus();
                    break;
                case EquipTypeCodeEnum.TSRV_025:
                    driverDotNet = new Sp3Driver_Tsrv025();
                    break;
                case EquipTypeCodeEnum.TSRV_026:
                    driverDotNet = new Sp3Driver_Tsrv026();
                    break;
                case EquipTypeCodeEnum.TSRV_026M:
                    driverDotNet = new Sp3Driver_Tsrv026m();
                    break;
                case EquipTypeCodeEnum.TSRV_027:
                    driverDotNet = new Sp3Driver_Tsrv027();
                    break;
                case EquipTypeCodeEnum.TSRV_030_031_032:
                    driverDotNet = new Sp3Driver_Tsrv030();
                    break;
                case EquipTypeCodeEnum.TSRV_033_034:
                    driverDotNet = new Sp3Driver_Tsrv034();
                    break;
                case EquipTypeCodeEnum.TSRV_042:
                    driverDotNet = new Sp3Driver_Tsrv042();
                    break;
                case EquipTypeCodeEnum.TSRV_043:
                    driverDotNet = new Sp3Driver_Tsrv043();
                    break;
                case EquipTypeCodeEnum.Vkg:
                    driverDotNet = new Sp3Driver_Vkg();
                    break;
                case EquipTypeCodeEnum.VKT_5:
                    driverDotNet = new Sp3Driver_Vkt5();
                    break;
                case EquipTypeCodeEnum.VKT_7:
                case EquipTypeCodeEnum.VKT_7M:
                    driverDotNet = new Sp3Driver_Vkt7();
                    break;
                case EquipTypeCodeEnum.Galleza_RS_URSV_010M:
                    driverDotNet = new Sp3Driver_Ursv010m();
                    break;
                case EquipTypeCodeEnum.Galleza_MR_URSV_02X:
                case EquipTypeCodeEnum.Ursv021:
                case EquipTypeCodeEnum.Ursv022:
                case EquipTypeCodeEnum.URSV023:
                case EquipTypeCodeEnum.Ursv024:
                    driverDotNet = new Sp3Driver_Ursv020();
                    break;
                case EquipTypeCodeEnum.Galleza_MR_URSV_110:
                    driverDotNet = new Sp3Driver_Ursv110();
                    break;
                case EquipTypeCodeEnum.Ursv1xx:
                    driverDotNet = new Sp3Driver_Ursv1xx();
                    break;
                case EquipTypeCodeEnum.Galleza_MR_URSV_311:
                    driverDotNet = new Sp3Driver_Ursv311();
                    break;
                case EquipTypeCodeEnum.Galleza_MR_URSV_322:
                    driverDotNet = new Sp3Driver_Ursv322();
                    break;
                case EquipTypeCodeEnum.VemEx:
                    driverDotNet = new Sp3Driver_VemEx();
                    break;
                case EquipTypeCodeEnum.Galleza_MR_URSV_5XX:
                    driverDotNet = new Sp3Driver_Ursv5xx();
                    break;
                case EquipTypeCodeEnum.Galleza_MR_URSV_5XXC:
                    driverDotNet = new Sp3Driver_Ursv5xxC();
                    break;
                case EquipTypeCodeEnum.GallezaControl:
                    driverDotNet = new Sp3Driver_GallezaControl();
                    break;
                case EquipTypeCodeEnum.TV7:
                    driverDotNet = new Sp3Driver_Tv7();
                    break;
                case EquipTypeCodeEnum.TV7M:
                    driverDotNet = new Sp3Driver_Tv7M();
                    break;
                case EquipTypeCodeEnum.ApzTs11:
                    driverDotNet = new Sp3Driver_ApzTs11();
                    break;
                case EquipTypeCodeEnum.ELF:
                    driverDotNet = new Sp3Driver_Elf();
                    break;
                case EquipTypeCodeEnum.EscoT_MTR06:
                    driverDotNet = new Sp3Driver_Esco_mtr_06();
                    break;
                case EquipTypeCodeEnum.EscoT:
                    driverDotNet = new Sp3Driver_Esco_t();
                    break;
                case EquipTypeCodeEnum.EU20M:
                    driverDotNet = new Sp3Driver_Eu20m();
                    break;
                case EquipTypeCodeEnum.IM2300:
                    driverDotNet = new Sp3Driver_Im2300();
                    break;
                case EquipTypeCodeEnum.MP400:
                case EquipTypeCodeEnum.MP410:
                case EquipTypeCodeEnum.MP420:
                    driverDotNet = new Sp3Driver_MP400();
                    break;
                case EquipTypeCodeEnum.Galleza_IVK_101:
                    driverDotNet = new Sp3Driver_Ivk101();
                    break;
                case EquipTypeCodeEnum.Galleza_IVK_102:
                    driverDotNet = new Sp3Driver_Ivk102();
                    break;
                case EquipTypeCodeEnum.Galleza_IVK_102P:
                    driverDotNet = new Sp3Driver_Ivk102p();
                    break;
                case EquipTypeCodeEnum.Galleza_IVK_103:
                    driverDotNet = new Sp3Driver_Ivk103();
                    break;
                case EquipTypeCodeEnum.Galleza_IVK_TER:
                case EquipTypeCodeEnum.IvkTerSet4tm03:
                case EquipTypeCodeEnum.IvkTerMtr02:
                    driverDotNet = new Sp3Driver_IvkTer();
                    break;
                case EquipTypeCodeEnum.Modbus:
                    driverDotNet = new Sp3Driver_ModBus();
                    break;
                case EquipTypeCodeEnum.Pch3Art:
                    driverDotNet = new Sp3Driver_Pch3Art();
                    break;
                case EquipTypeCodeEnum.GallezaRbp:
                    driverDotNet = new Sp3Driver_Rbp();
                    break;
                case EquipTypeCodeEnum.Galleza_RO:
                    driverDotNet = new Sp3Driver_Ro();
                    break;
                case EquipTypeCodeEnum.Galleza_RO_2:
                    driverDotNet = new Sp3Driver_Ro2();
                    break;
                case EquipTypeCodeEnum.Galleza_RO_2M:
                    driverDotNet = new Sp3Driver_Ro2m();
                    break;
                case EquipTypeCodeEnum.Galleza_RO_2_Vent:
                    driverDotNet = new Sp3Driver_Ro2vent();
                    break;
                case EquipTypeCodeEnum.GallezaRSL:
                case EquipTypeCodeEnum.Rsl3:
                    driverDotNet = new Sp3Driver_Rsl();
                    break;
                case EquipTypeCodeEnum.Rslc:
                case EquipTypeCodeEnum.Rsl3C:
                    driverDotNet = new Sp3Driver_Rslc();
                    break;
                case EquipTypeCodeEnum.GallezaRT:
                    driverDotNet = new Sp3Driver_Rt();
                    break;
                case EquipTypeCodeEnum.SET4TM03:
                    driverDotNet = new Sp3Driver_Set4tm3();
                    break;
                case EquipTypeCodeEnum.TEM104:
                    driverDotNet = new Sp3Driver_Tem104();
                    break;
                case EquipTypeCodeEnum.GallezaTER:
                    driverDotNet = new Sp3Driver_Ter();
                    break;
                case EquipTypeCodeEnum.VKG_2:
                    driverDotNet = new Sp3Driver_Vkg2();
                    break;
                case EquipTypeCodeEnum.VKG_3T:
                    driverDotNet = new Sp3Driver_Vkg3();
                    break;
            }
        }

        /// <summary>
        /// Resolves the driver file path that is passed to the manager as Dll_Name. In debug runs
        /// the file is looked up beside the running process under the equipment folder; otherwise
        /// it is looked up under the common equipment-type driver path. The file name always comes
        /// from EquipTypeInfo.DriverFileName.
        /// </summary>
        private string GetDriverSp3FileName()
        {
            return VspGlobal.IsDebug ? VspUtils.CombinePath(VspGlobal.GetProcessDirectory(), VspGlobal.GetDirNameOfEquipment(), EquipTypeInfo.DriverFileName) : VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.EquipTypeDriver, VspPathStoreEnum.Common), EquipTypeInfo.DriverFileName);
        }

        #region OnCompleteRequestData

        /// <summary>
        /// Receives the bytes built by the manager and fills the transport envelope. The address
        /// and the checksum go into the slots counted by Protocol.StuffRequest.Before and After.
        /// One of four layouts is chosen by the task's equipment type. A ModBus ASCII or PPP
        /// encoding is applied last, after the checksum, so the checksum covers the raw bytes
        /// rather than the encoded frame.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // These types start the request with two 0xFF bytes, so the address goes at offset 2
            // and the checksum skips the first two bytes. Example: a 10-byte buffer with After = 2
            // is summed over indexes 2 to 7 (count 10 - 2 - 2 = 6), and the result is written into
            // the last bytes.
            if ((data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7) ||
                (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7M) ||
                (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKG_3T))
            {
                //Формат тут такой 255(0xFF), 255(0xFF), 2-3 адреса, 1 запрос(данные), 2 CRC16
                data.RequestData[0] = 255;
                data.RequestData[1] = 255;
                // The buffer must already have room after the two leading bytes for however many
                // bytes GetAddress returns; otherwise Array.Copy throws.
                var arrayAddress = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(arrayAddress, 0, data.RequestData, 2, arrayAddress.Length);
                var arraySum = Protocol.GetSum(ref data.RequestData, 2, data.RequestData.Length - Protocol.StuffRequest.After - 2);
                // The sum is right-aligned to the end of the buffer. If it is shorter than the
                // After slot, the leading slot bytes keep their old values; if it is longer, it
                // overwrites the end of the payload.
                Array.Copy(arraySum, 0, data.RequestData, data.RequestData.Length - arraySum.Length, arraySum.Length);
            }
            else if ((data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.IM2300) &&
                ((data.EquipTask.ReqParam.Format == 194) || (data.EquipTask.ReqParam.Format == 195) || (data.EquipTask.ReqParam.Format == 199) || (data.EquipTask.ReqParam.Format == 200)))
            {
                // For IM2300 with formats 194, 195, 199 or 200, the request shrinks to two bytes.
                // The address is written from offset 0, then Array.Resize keeps only the first two
                // bytes, dropping any payload and checksum slot. If the address is a single byte,
                // the second byte keeps its earlier value.
                var arrayAddress = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(arrayAddress, 0, data.RequestData, 0, arrayAddress.Length);
                Array.Resize(ref data.RequestData, 2);
            }
            else if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.ApzTs11)
            {
                // ApzTs11 requests are text. The sum is computed over everything except the After
                // slot, then the tail is laid out as a space, a colon, the sum bytes and a
                // carriage return. Example: with a 20-byte buffer and a 4-byte sum, index 13 gets
                // the space, 14 the colon, 15 to 18 the sum and 19 the carriage return. The pieces
                // sit next to each other only when the sum is four bytes long. When After is 0,
                // neither the address nor a sum is written.
                if (Protocol.StuffRequest.After > 0)
                {
                    var arraySum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                    //Так как функция GetSum возвращает данные, только для указанного массива, то преобразуем данные так, чтобы они подходили под формат преобразования бд данных в Ascii
                    data.RequestData[data.RequestData.Length - 7] = (byte)' ';
                    data.RequestData[data.RequestData.Length - 6] = (byte)':';
                    Array.Copy(arraySum, 0, data.RequestData, data.RequestData.Length - arraySum.Length - 1, arraySum.Length);
                    data.RequestData[data.RequestData.Length - 1] = (byte)'\r';
                }
            }
            else
            {
                // In the default layout the address goes at the very start when a Before slot
                // exists. The checksum goes at the very end, over all preceding bytes, when an
                // After slot exists. Example: a 12-byte buffer with After = 2 is summed over
                // indexes 0 to 9. Each part is skipped on its own when its slot size is 0.
                if (Protocol.StuffRequest.Before > 0)
                {
                    var arrayAddress = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                    Array.Copy(arrayAddress, 0, data.RequestData, 0, arrayAddress.Length);
                }
                if (Protocol.StuffRequest.After > 0)
                {
                    var arraySum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                    Array.Copy(arraySum, 0, data.RequestData, data.RequestData.Length - arraySum.Length, arraySum.Length);
                }
            }

            // Framing is applied only when the equipment type lists protocols, and then the
            // driver's selected Protocol picks the encoding. Each call replaces RequestData with
            // its result, so the checksum layout above is computed before encoding.
            if (data.EquipTask.Equip.Driver.EquipTypeInfo.Protocols.Count > 0)
            {
                if (data.EquipTask.Equip.Driver.Protocol == Protocols.ModBusAscii)
                    data.RequestData = ModBusAsciiProtocol.BytesToModBusAsciiFrame(data.RequestData);

                if (data.EquipTask.Equip.Driver.Protocol == Protocols.ModBusPPP)
                    data.RequestData = ModBusPPPProtocol.Staff(data.RequestData);
            }
        }

        #endregion

        #region OnProcessRequest

        /// <summary>
        /// Builds the request bytes for a task. The checks run in a fixed order: a write without a
        /// value fails with RequestWriteValueIsNull before the missing-manager check, so such a
        /// task reports the write error even when no manager exists. Only a successful
        /// CreateRequest assigns RequestData and sets Ok; on any failure RequestData keeps its
        /// earlier contents.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
                // The Before and After counts passed here are the same ones OnCompleteRequestData
                // uses for the address and checksum slots, so the bytes CreateRequest returns must
                // leave room for them at both ends.
                var param = new EquipManagerParams { Dll_Name = GetDriverSp3FileName(), StuffBeforeRequest = Protocol.StuffRequest.Before, StuffAfterRequest = Protocol.StuffRequest.After, StuffBeforeResponse = Protocol.StuffResponse.Before, StuffAfterResponse = Protocol.StuffResponse.After, EquipTypeInfo = EquipTypeInfo, EquipTask = data.EquipTask, Param = data.EquipTask.ReqParam, Equip = Equip.EquipDef };

            if (data.EquipTask.Range != null)
            {
                // TableKeyType is set only for ranged tasks; otherwise it keeps its default.
                param.TableKeyType = data.EquipTask.Range.KeyType;
            }
            // The manager is created lazily and stored on the task, so later requests and the
            // response for the same task reuse it. An existing manager is never replaced here.
            if ((data.EquipTask.EquipManager == null) && (driverDotNet != null))
            {
                //Подключение драйвера
                data.EquipTask.EquipManager = new EquipManagerDotNet(driverDotNet);
            }

            if (data.EquipTask.RequestType == RequestTypeEnum.Write && data.EquipTask.ValueWrite == null)
            {
                //Для общего запроса записи значение должно быть в любом случае
                data.Error = ErrorEnum.RequestWriteValueIsNull;
                return;
            }
            // This is reached when driverDotNet is null and nothing else has put a manager on the
            // task.
            if (data.EquipTask.EquipManager == null)
            {
                data.Error = ErrorEnum.RequestDataNotCreated;
                return;
            }
            var createRequestDataResult = data.EquipTask.EquipManager.CreateRequest(param, data.EquipTask.ValueWrite);
            // Any nonzero error code from the manager is passed through unchanged.
            if (createRequestDataResult.Error != 0)
            {
                data.Error = createRequestDataResult.Error;
                return;
            }
            // These are the bytes that OnCompleteRequestData then fills with the address, checksum
            // and framing.
            data.RequestData = createRequestDataResult.RequestData;
            data.Error = ErrorEnum.Ok;
        }

        #endregion

        #region OnProcessResponse

        /// <summary>
        /// Turns the raw reply into a value. Framing is removed first so the manager sees binary
        /// frames. Parse-only tasks then go through OnProcessResponseAsd, and all others go
        /// straight to the manager. Any exception, including one from a null manager, is turned
        /// into CommonInterrupResult by the catch below, so this method does not throw.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            try
            {
                var param = new EquipManagerParams { Dll_Name = GetDriverSp3FileName(), StuffBeforeRequest = Protocol.StuffRequest.Before, StuffAfterRequest = Protocol.StuffRequest.After, StuffBeforeResponse = Protocol.StuffResponse.Before, StuffAfterResponse = Protocol.StuffResponse.After, EquipTypeInfo = EquipTypeInfo, EquipTask = data.EquipTask, Param = data.EquipTask.ReqParam, Equip = Equip.EquipDef };

                if (data.EquipTask.Range != null)
                {
                    param.TableKeyType = data.EquipTask.Range.KeyType;
                }
                // Repeats the lazy creation from OnProcessRequest, so a task that reaches parsing
                // without a manager still gets one when driverDotNet exists.
                if ((data.EquipTask.EquipManager == null) && (driverDotNet != null))
                {
                    //Подключение драйвера
                    data.EquipTask.EquipManager = new EquipManagerDotNet(driverDotNet);
                }

                if (data.EquipTask.Equip.Driver.EquipTypeInfo.Protocols.Count > 0)
                {
                    // A ModBus ASCII reply may hold several frames separated by '\n'. Each
                    // non-blank line is decoded from ASCII to bytes, RecalcCRC16 recomputes its
                    // CRC, and the results are appended in order into one buffer. Example: two
                    // lines that end up as 5 and 7 bytes give a 12-byte ResponseData, with the
                    // first frame first.
                    if (ModBusAsciiProtocol.IsModBusAscii(data.ResponseData))
                    {
                        // The reply is split after decoding with the platform default encoding,
                        // but each line is turned back into bytes with ASCII. At that step any
                        // non-ASCII character becomes '?'.
                        var items = System.Text.Encoding.Default.GetString(data.ResponseData).Split('\n');
                        data.ResponseData = new byte[0];
                        foreach (var item in items)
                        {
                            if (!item.IsNullOrWhiteSpace())
                            {
                                var bytesSrc = System.Text.Encoding.ASCII.GetBytes(item);
                                var bytes = data.ResponseData;
                                bytesSrc = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(bytesSrc);
                                bytesSrc = ModBusAsciiProtocol.RecalcCRC16(bytesSrc);
                                // Each pass allocates an array of the combined length, then copies
                                // the bytes gathered so far followed by the new frame.
                                data.ResponseData = new byte[data.ResponseData.Length + bytesSrc.Length];
                                Array.Copy(bytes, data.ResponseData, bytes.Length);
                                Array.Copy(bytesSrc, 0, data.ResponseData, bytes.Length, bytesSrc.Length);
                            }
                        }
                    }
                    // The PPP check runs on the result of the ASCII step, not on the original
                    // reply.
                    if (ModBusPPPProtocol.IsModBusPPP(data.ResponseData))
                    {
                        data.ResponseData = ModBusPPPProtocol.Unstaff(data.ResponseData);
                    }
                }

                ProcessResponseDataResult processResponseResult;
                // Parse-only tasks may have their buffer split into stages by
                // OnProcessResponseAsd; all other tasks hand the whole buffer to the manager in
                // one call.
                if (data.EquipTask.IsParseOnly)
                {
                    processResponseResult = OnProcessResponseAsd(data, param);
                }
                else
                {
                    processResponseResult = data.EquipTask.EquipManager.ProcessResponse(param, data.ResponseData);
                }
                // Both the task's EquipDef code and the driver's type code are checked, so a match
                // on either applies. A non-null value that is not already wrapped in a leading tab
                // and a trailing form feed gets a form feed appended. Example: "\tabc" becomes
                // "\tabc\f", while "\tabc\f" is left as is.
                if ((data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7) || (data.EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.VKT_7) ||
                    (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.VKT_7M) || (data.EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.VKT_7M))
                {
                    if (processResponseResult.Value != null && (processResponseResult.Value.Length < 2 || processResponseResult.Value[0] != '\t' || processResponseResult.Value[processResponseResult.Value.Length - 1] != '\f'))
                        processResponseResult.Value += '\f';
                }

                // Table keys are copied before the error check, so the caller receives them even
                // when parsing failed.
                data.TableKey = processResponseResult.TableKey;
                data.NextTableKey = processResponseResult.NextTableKey;

                if (processResponseResult.Error != ErrorEnum.Ok)
                {
                    data.Error = processResponseResult.Error;
                    return;
                }
                else
                {
                    data.Value = processResponseResult.Value;
                    data.Error = ErrorEnum.Ok;
                }

                // A request returned by the manager replaces the task's request bytes. This only
                // happens on success, because the error branch returns first.
                if (processResponseResult.RequestData != null)
                {
                    data.RequestData = processResponseResult.RequestData;
                }
            }
            catch
            {
                // Any exception maps to CommonInterrupResult. Changes made before the throw, such
                // as decoded ResponseData or copied table keys, remain on data.
                data.Error = ErrorEnum.CommonInterrupResult;
            }
        }

        /// <summary>
        /// Parses a stored response in two steps. First it sets data.EquipTask.Stage and the
        /// response stuffing counts per type. Then it walks a local stage counter from 0 and cuts
        /// ResponseData into the part each stage covers. Each slice goes to the manager. The first
        /// slice that yields Ok with a non-null value ends the walk, and its value, table keys and
        /// version are returned. A positive error ends the walk with that error. Running out of
        /// stages returns the last error seen, and any exception gives CommonInterrupResponse.
        /// </summary>
        private ProcessResponseDataResult OnProcessResponseAsd(ProcessResponseData data, EquipManagerParams equipManagerParams)
        {
            var result = new ProcessResponseDataResult();
            try
            {
                #region Определение стадии

                // When a RowKey is present, a version is configured and no stage is set yet, the
                // type's first stage is used if it is positive. The switch below may still
                // overwrite it.
                if (data.EquipTask.RowKey != null && !Equip.EquipDef.Settings.Version.IsNullOrWhiteSpace() && (data.EquipTask.Stage == 0))
                {
                    var firstStage = EquipTypeInfo.GetFirstStage();
                    if (firstStage > 0)
                    {
                        data.EquipTask.Stage = firstStage;
                    }
                }
                switch (EquipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.VKT_7:
                    case EquipTypeCodeEnum.EscoT:
                    case EquipTypeCodeEnum.EscoT_MTR06:
                    case EquipTypeCodeEnum.TEM104:
                    case EquipTypeCodeEnum.Ursv_neznam4:
                    case EquipTypeCodeEnum.EU20M:
                    case EquipTypeCodeEnum.VKT_7M:
                        // These types get swGrType 128 and keep whatever stage was set above.
                        data.EquipTask.swGrType = 128;
                        break;

                    case EquipTypeCodeEnum.TSRV_010:
                    case EquipTypeCodeEnum.Tsrv011:
                    case EquipTypeCodeEnum.TSRV_010M:
                        // Only an unset stage is changed here: it becomes 2 with a RowKey and
                        // stays 0 without one.
                        if (data.EquipTask.ReqParam.ArrayCode != 0 && data.EquipTask.Stage == 0)
                        {
                            data.EquipTask.Stage = data.EquipTask.RowKey != null ? 2 : 0;
                        }
                        break;

                    case EquipTypeCodeEnum.TSRV_030_031_032:
                    case EquipTypeCodeEnum.TSRV_033_034:
                        // Unlike the TSRV_010 group, this overwrites any earlier stage: 1 with a
                        // RowKey, 0 without.
                        if (data.EquipTask.ReqParam.ArrayCode != 0)
                        {
                            data.EquipTask.Stage = data.EquipTask.RowKey != null ? 1 : 0;
                        }
                        break;

                    case EquipTypeCodeEnum.TV7:
                    case EquipTypeCodeEnum.TV7M:
                        if (data.EquipTask.ReqParam.ArrayCode != 0 && data.EquipTask.Stage == 0)
                        {
                            // As for the TSRV_010 group, only an unset stage is changed, here to 1
                            // when a RowKey exists.
                            data.EquipTask.Stage = data.EquipTask.RowKey != null ? 1 : 0;
                        }
                        break;

                    case EquipTypeCodeEnum.ELF:
                        // ELF array requests always start at stage 2, whatever was set before.
                        if (data.EquipTask.ReqParam.ArrayCode != 0)
                        {
                            data.EquipTask.Stage = 2;
                        }
                        break;

                    case EquipTypeCodeEnum.Ursv_neznam5:
                        // With a RowKey, formats 6 and 5 must be exactly 89 and 34 bytes; a wrong
                        // length fails with RowKeyFormat before any parsing. For both formats the
                        // response stuffing is zeroed, so the manager is told the buffer has no
                        // leading or trailing envelope bytes. Every other format goes to stage 1.
                        if (data.EquipTask.ReqParam.Format == 6 || data.EquipTask.ReqParam.Format == 5)
                        {
                            if (data.EquipTask.RowKey != null)
                            {
                                if (data.ResponseData.Length != (data.EquipTask.ReqParam.Format == 6 ? 89 : 34))
                                {
                                    result.Error = ErrorEnum.RowKeyFormat;
                                    return result;
                                }
                                data.EquipTask.Stage = 10;
                            }
                            else
                                data.EquipTask.Stage = 1;
                            equipManagerParams.StuffBeforeResponse = 0;
                            equipManagerParams.StuffAfterResponse = 0;
                        }
                        else
                            data.EquipTask.Stage = 1;
                        break;

                    case EquipTypeCodeEnum.SET4TM03:
                        // Same scheme as the case above, with lengths 308 for format 6 and 29 for
                        // format 5. With a RowKey, format 5 goes to stage 10 and format 6 to stage
                        // 1, and IsResponseRequired is set. The 308-byte length matches the slices
                        // the loop below takes for format 6.
                        if (data.EquipTask.ReqParam.Format == 6 || data.EquipTask.ReqParam.Format == 5)
                        {
                            if (data.EquipTask.RowKey != null)
                            {
                                if (data.ResponseData.Length != (data.EquipTask.ReqParam.Format == 6 ? 308 : 29))
                                {
                                    result.Error = ErrorEnum.RowKeyFormat;
                                    return result;
                                }
                                data.EquipTask.Stage = data.EquipTask.ReqParam.Format == 5 ? 10 : 1;
                                data.EquipTask.IsResponseRequired = true;
                            }
                            else
                                data.EquipTask.Stage = 1;
                            equipManagerParams.StuffBeforeResponse = 0;
                            equipManagerParams.StuffAfterResponse = 0;
                        }
                        else
                            data.EquipTask.Stage = 1;
                        break;

                    case EquipTypeCodeEnum.Pch3Art:
                        // Only Ids 67696 and 67698 with an array code and a RowKey are checked,
                        // for exactly 85 and 166 bytes. All other Pch3Art requests keep their
                        // stage and stuffing.
                        if (data.EquipTask.ReqParam.ArrayCode != 0 && data.EquipTask.RowKey != null &&
                            (data.EquipTask.ReqParam.Id == 67696 || data.EquipTask.ReqParam.Id == 67698))
                        {
                            if (data.ResponseData.Length != (data.EquipTask.ReqParam.Id == 67696 ? 85 : 166))
                            {
                                result.Error = ErrorEnum.RowKeyFormat;
                                return result;
                            }
                            data.EquipTask.Stage = 10;
                            equipManagerParams.StuffBeforeResponse = 0;
                            equipManagerParams.StuffAfterResponse = 0;
                        }
                        break;
                }
                #endregion

                // stage is the loop's own counter and is separate from data.EquipTask.Stage, which
                // some branches set per slice. arrayOffset carries the running position for types
                // whose slices follow one another.
                byte stage = 0;
                int arrayOffset = 0;
                ProcessResponseDataResult processResponseDataResult = null;
                bool isEndArray;
                do
                {
                    // isEndArray starts as true, so a branch that does not clear it runs exactly
                    // one pass.
                    isEndArray = true; byte[] arrayData = null;
                    switch (EquipTypeInfo.Code)
                    {
                        case EquipTypeCodeEnum.SET4TM03:
                            if (data.EquipTask.ReqParam.Format == 6 && data.EquipTask.RowKey != null)
                            {
                                #region RowKey
                                // The format 6 row is 308 bytes. Stage 0 takes bytes 4 to 11.
                                // Stages 1 to 9 take 32-byte blocks starting at 12 + (stage - 1) *
                                // 32, so stage 1 starts at 12 and stage 9 runs from 268 to 299.
                                // Stage 10 takes bytes 300 to 307 and is the last pass. Bytes 0 to
                                // 3 are never read.
                                switch (stage)
                                {
                                    case 0:
                                        arrayData = GetDataPart(data.ResponseData, 4, 8);
                                        isEndArray = false;
                                        break;
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                        arrayData = GetDataPart(data.ResponseData, 12 + ((stage - 1) * 32), 32);
                                        isEndArray = false;
                                        break;
                                    case 10:
                                        arrayData = GetDataPart(data.ResponseData, 300, 8);
                                        break;
                                }
                                #endregion
                            }
                            else
                                arrayData = data.ResponseData;
                            break;

                        case EquipTypeCodeEnum.TEM104:
                            // Format 15 rows are four 71-byte parts at offsets 0, 71, 142 and 213,
                            // parsed as task stages 3 to 6. The fourth part ends the loop, so the
                            // buffer needs at least 284 bytes.
                            if (data.EquipTask.ReqParam.Format == 15 && data.EquipTask.ReqParam.ArrayParam != 0 && data.EquipTask.RowKey != null)
                            {
                                if (stage > 3) break;
                                data.EquipTask.Stage = (byte)(stage + 3);
                                arrayData = GetDataPart(data.ResponseData, stage * 71, 71);
                                isEndArray = (stage == 3);
                            }
                            else
                                arrayData = data.ResponseData;
                            break;

                        case EquipTypeCodeEnum.TV7:
                        case EquipTypeCodeEnum.TV7M:
                            // Format 18 rows are parsed in two parts: the first 211 bytes as task
                            // stage 1, then 225 bytes from offset 211 as task stage 3. The row
                            // must therefore hold at least 436 bytes.
                            if (data.EquipTask.ReqParam.Format == 18 && data.EquipTask.RowKey != null)
                            {
                                #region RowKey
                                switch (stage)
                                {
                                    case 0:
                                        data.EquipTask.Stage = 1;
                                        arrayData = GetDataPart(data.ResponseData, 0, 211);
                                        isEndArray = false;
                                        break;
                                    case 1:
                                        data.EquipTask.Stage = 3;
                                        arrayData = GetDataPart(data.ResponseData, 211, 225);
                                        isEndArray = true;
                                        break;
                                }
                                #endregion
                            }
                            else
                                arrayData = data.ResponseData;
                            break;

                        case EquipTypeCodeEnum.VKT_5:
                            // Format 15 rows start with a 65-byte header parsed as task stage 80.
                            // Stages 1 to 14 follow; their sizes depend on the configured units
                            // and, for the last two, on the version.
                            if (data.EquipTask.ReqParam.Format == 15 && data.EquipTask.RowKey != null)
                            {
                                if (stage == 0)
                                {
                                    data.EquipTask.Stage = 80;
                                    arrayData = GetDataPart(data.ResponseData, 0, 65);
                                    arrayOffset += 65;//просто смещение
                                    isEndArray = false;
                                }
                                else if (stage >= 1 && stage <= 14)
                                {
                                    // countU[k] counts how many of the eight settings Units_1 to
                                    // Units_8 equal k + 1; values outside 1 to 8 are ignored.
                                    // Example: Units_1 = 1, Units_2 = 1, Units_3 = 2 and the rest
                                    // 0 give countU[0] = 2 and countU[1] = 1.
                                    int[] countU = new int[8];
                                    for (int i = 0; i < 8; ++i)
                                    {
                                        var value = (int)equipManagerParams.Objects["Units_" + (i + 1)];
                                        if (value > 0 && value < 9)
                                        {
                                            ++countU[value - 1];
                                        }
                                    }
                                    int[,] countObjects = new int[8, 3];
                                    for (int i = 0; i < 8; ++i)
                                    {
                                        // Each unit index gets three block sizes from its count c:
                                        // 12c + 25, 18c + 23 and 16c + 45. With c = 2 these are
                                        // 49, 59 and 77; with c = 0 they are 25, 23 and 45.
                                        countObjects[i, 0] = 12 * countU[i] + 20 + 5;//Так как последний объект 5 байт - временно
                                        countObjects[i, 1] = 18 * countU[i] + 6 + 12 + 5;//Так как последний объект 5 байт - временно
                                        countObjects[i, 2] = 16 * countU[i] + 40 + 5;//Так как последний объект 5 байт - временно
                                    }

                                    // The minimum length uses only unit indexes 0 to 3, summing
                                    // all three sizes for each. With the example counts this is
                                    // 185 + 139 + 93 + 93 = 510, so ResponseData must hold at
                                    // least 575 bytes including the header. With no units set the
                                    // floor is 372 + 65 = 437.
                                    int length = 0;
                                    for (int i = 0; i < 4; ++i)
                                    {
                                        length += countObjects[i, 0] + countObjects[i, 1] + countObjects[i, 2];
                                    }
                                    if (data.ResponseData.Length < length + 65)
                                    {
                                        result.Error = ErrorEnum.RowKeyFormat;
                                        return result;
                                    }

                                    int indexUnit;
                                    int indexObject;
                                    // Stages 1 to 4 read the first block size for unit indexes 0
                                    // to 3, stages 5 to 8 the second, and stages 9 to 12 the
                                    // third. Stages 13 and 14 fall into the last branch, but they
                                    // use the fixed sizes below instead of countObjects.
                                    if (stage >= 1 && stage <= 4)
                                    {
                                        indexUnit = stage - 1;
                                        indexObject = 0;
                                    }
                                    else if (stage >= 5 && stage <= 8)
                                    {
                                        indexUnit = stage - 5;
                                        indexObject = 1;
                                    }
                                    else
                                    {
                                        indexUnit = stage - 9;
                                        indexObject = 2;
                                    }

                                    // The task stage equals the loop stage up to 8 and is one
                                    // higher from 9 on, so loop stages 9 to 14 become task stages
                                    // 10 to 15.
                                    if (stage < 9)
                                    {
                                        data.EquipTask.Stage = stage;
                                    }
                                    else
                                    {
                                        data.EquipTask.Stage = (byte)(stage + 1);
                                    }
                                    var versions = stage == 13 || stage == 14 ? EquipTypeInfo.GetVersionParts(
                                        Equip.EquipDef.Settings.Version,
                                        2, 2) : null;
                                    // Once earlier slices have used up the whole response, a
                                    // three-byte zero buffer is parsed instead. The walk still
                                    // runs through the remaining stages and ends only at stage 14.
                                    if (data.ResponseData.Length <= arrayOffset)
                                    {
                                        isEndArray = stage == 14;
                                        arrayData = new byte[] {0, 0, 0};
                                        break;
                                    }
                                    // The tail sizes depend on the first version part. Stage 13
                                    // takes 29 bytes when that part is 6 or more, or when
                                    // GetVersionParts returns null; it takes 17 below 4, and 25
                                    // for 4 and 5. Stage 14 uses 31, 17 and 27 in the same way.
                                    if (stage == 13)
                                    {
                                        var size = 29;
                                        if (versions != null)
                                        {
                                            if (versions[0] >= 6)
                                            {
                                                size = 29;
                                            }
                                            else if (versions[0] < 4)
                                            {
                                                size = 17;
                                            }
                                            else
                                            {
                                                size = 25;
                                            }
                                        }
                                        arrayData = GetDataPart(data.ResponseData, arrayOffset, size);
                                        arrayOffset += size;
                                    }
                                    else if (stage == 14)
                                    {
                                        var size = 31;
                                        if (versions != null)
                                        {
                                            if (versions[0] >= 6)
                                            {
                                                size = 31;
                                            }
                                            else if (versions[0] < 4)
                                            {
                                                size = 17;
                                            }
                                            else
                                            {
                                                size = 27;
                                            }
                                        }
                                        arrayData = GetDataPart(data.ResponseData, arrayOffset, size);
                                        arrayOffset += size;
                                    }
                                    else
                                    {
                                        // Blocks follow one another: arrayOffset moves on by the
                                        // size just read, starting right after the 65-byte header.
                                        arrayData = GetDataPart(data.ResponseData, arrayOffset,
                                            countObjects[indexUnit, indexObject]);
                                        arrayOffset += countObjects[indexUnit, indexObject];
                                    }
                                    isEndArray = stage == 14;
                                }
                            }
                            else
                                arrayData = data.ResponseData;
                            break;

                        default:

                            // Generic staging applies with an array code, a RowKey and a non-empty
                            // StageLengthArray. The row is cut into consecutive parts of those
                            // lengths, and the last index ends the loop. Example: lengths [10, 20,
                            // 5] give bytes 0 to 9, 10 to 29 and 30 to 34. Without a stage table
                            // the whole buffer is parsed once.
                            if (data.EquipTask.ReqParam.ArrayCode != 0 && data.EquipTask.RowKey != null)
                            {
                                if (EquipTypeInfo.StageLengthArray.Length != 0)
                                {
                                    if (stage > 0)
                                    {
                                        arrayOffset += EquipTypeInfo.StageLengthArray[stage - 1];
                                    }
                                    arrayData = GetDataPart(data.ResponseData, arrayOffset, EquipTypeInfo.StageLengthArray[stage]);
                                    isEndArray = stage == EquipTypeInfo.StageLengthArray.Length - 1;
                                }
                                else
                                    arrayData = data.ResponseData;
                            }
                            else
                                arrayData = data.ResponseData;
                            break;
                    }

                    // A branch that leaves arrayData null stops the walk without calling the
                    // manager, and result keeps the last error recorded.
                    if (arrayData == null) break;
                    processResponseDataResult = data.EquipTask.EquipManager.ProcessResponse(equipManagerParams, arrayData);
                    // A positive error aborts at once. An Ok result without a value, or any other
                    // non-positive code, is only recorded in result.Error, and the next stage is
                    // tried.
                    if (processResponseDataResult.Error > 0)
                    {
                        result.Error = processResponseDataResult.Error;
                        return result;
                    }
                    if (processResponseDataResult.Error == ErrorEnum.Ok && processResponseDataResult.Value != null)
                    {
                        result.Error = processResponseDataResult.Error;
                        result.Value = processResponseDataResult.Value;
                        result.TableKey = processResponseDataResult.TableKey;
                        result.NextTableKey = processResponseDataResult.NextTableKey;
                        result.Version = processResponseDataResult.Version;
                        return result;
                    }
                    result.Error = processResponseDataResult.Error;
                    stage++;
                } while (isEndArray == false);
            }
            catch
            {
                result.Error = ErrorEnum.CommonInterrupResponse;
            }
            return result;
        }

        /// <summary>
        /// Copies count bytes starting at offset into a new array. If the source holds fewer than
        /// offset + count bytes, Array.Copy throws ArgumentException, which the caller's catch
        /// turns into CommonInterrupResponse.
        /// </summary>
        private byte[] GetDataPart(byte[] source, int offset, int count)
        {
            var result = new byte[count];
            Array.Copy(source, offset, result, 0, result.Length);
            return result;
        }

        #endregion

        #region OnSetComPortCondition

        /// <summary>
        /// Adjusts serial settings per type. Over ModBus ASCII only two groups change: the TSRV_02x
        /// group gets 7 data bits, two stop bits and no parity, and the TV7 types get 8 data bits,
        /// one stop bit, no parity, request-to-send handshake and a write timeout of 1000. Other
        /// types keep their settings. Without ModBus ASCII, stop bits are always set, parity only
        /// on COM links, and RTS only on COM and Server links.
        /// </summary>
        protected override void OnSetComPortCondition(TsSerialProperties portProperties)
        {
            if (Protocol == Protocols.ModBusAscii)
            {
                switch (EquipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.TSRV_022_023:
                    case EquipTypeCodeEnum.TSRV_024:
                    case EquipTypeCodeEnum.TSRV_026:
                    case EquipTypeCodeEnum.TSRV_024M:
                    case EquipTypeCodeEnum.TSRV_026M:
                    case EquipTypeCodeEnum.TSRV_025:
                    case EquipTypeCodeEnum.TSRV_024M_Plus:
                        portProperties.DataBits = 7;
                        portProperties.StopBits = StopBits.Two;
                        portProperties.Parity = Parity.None;
                        break;
                    case EquipTypeCodeEnum.TV7:
                    case EquipTypeCodeEnum.TV7M:
                        portProperties.DataBits = 8;
                        portProperties.StopBits = StopBits.One;
                        portProperties.Parity = Parity.None;
                        portProperties.Handshake = Handshake.RequestToSend;
                        portProperties.WriteTimeout = 1000;
                        break;
                }
            }
            else
            {
                switch (EquipTypeInfo.Code)
                {
                    // These two types get two stop bits; every other type gets one.
                    case EquipTypeCodeEnum.TSRV_030_031_032:
                    case EquipTypeCodeEnum.IM2300:
                        portProperties.StopBits = StopBits.Two;
                        break;
                    default:
                        portProperties.StopBits = StopBits.One;
                        break;
                }
                // OnBeforeSendingBuffer returns 1 for these same types, and
                // OnAfterSendingPartBuffer switches them to Space parity. On a COM link the first
                // byte therefore goes out with the parity bit always 1 (Mark) and the rest with it
                // always 0 (Space).
                if (Equip.GroupConnectionDef.Type == ConnectionTypeEnum.COM)
                {
                    switch (EquipTypeInfo.Code)
                    {
                        case EquipTypeCodeEnum.TSRV_010:
                        case EquipTypeCodeEnum.Tsrv011:
                        case EquipTypeCodeEnum.MP400:
                        case EquipTypeCodeEnum.MP410:
                        case EquipTypeCodeEnum.MP420:
                        case EquipTypeCodeEnum.TSRV_010M:
                            portProperties.Parity = Parity.Mark;
                            break;
                    }
                }
                switch (Equip.GroupConnectionDef.Type)
                {
                    case ConnectionTypeEnum.COM:
                    case ConnectionTypeEnum.Server:
                        // RTS is turned on for every type on COM and Server links except ApzTs11,
                        // which has it off. Other link types leave RTS unchanged.
                        if (EquipTypeInfo.Code == EquipTypeCodeEnum.ApzTs11)
                            portProperties.RtsEnable = false;
                        else
                            portProperties.RtsEnable = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the length to use for the buffer about to be sent. For the TSRV_010 and MP400
        /// groups it is 1, which matches the Mark-then-Space parity switch around the first part.
        /// Every other type gets len back unchanged.
        /// </summary>
        protected override int OnBeforeSendingBuffer(TsSerialProperties portProperties, int len)
        {
            switch (EquipTypeInfo.Code)
            {
                case EquipTypeCodeEnum.TSRV_010:
                case EquipTypeCodeEnum.Tsrv011:
                case EquipTypeCodeEnum.MP400:
                case EquipTypeCodeEnum.MP410:
                case EquipTypeCodeEnum.MP420:
                case EquipTypeCodeEnum.TSRV_010M:
                    return 1;
            }
            return len;//обработка не производится
        }

        protected override int OnAfterSendingPartBuffer(TsSerialProperties portProperties, int len)
        {
            // For the same groups, the stream is flushed after each part on COM and Server links.
            // On COM links only, parity then drops to Space for the remaining bytes, after the
            // flush. The length is always returned unchanged.
            if (Equip.GroupConnectionDef.Type == ConnectionTypeEnum.COM || Equip.GroupConnectionDef.Type == ConnectionTypeEnum.Server)
            {
                switch (EquipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.TSRV_010:
                    case EquipTypeCodeEnum.Tsrv011:
                    case EquipTypeCodeEnum.MP400:
                    case EquipTypeCodeEnum.MP410:
                    case EquipTypeCodeEnum.MP420:
                    case EquipTypeCodeEnum.TSRV_010M:
                        portProperties.FlushStream();
                        break;
                }
            }
            if (Equip.GroupConnectionDef.Type == ConnectionTypeEnum.COM)
            {
                switch (EquipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.TSRV_010:
                    case EquipTypeCodeEnum.Tsrv011:
                    case EquipTypeCodeEnum.MP400:
                    case EquipTypeCodeEnum.MP410:
                    case EquipTypeCodeEnum.MP420:
                    case EquipTypeCodeEnum.TSRV_010M:
                        portProperties.Parity = Parity.Space;
                        break;
                }
            }
            return len;
        }

        /// <summary>
        /// After the whole buffer is sent on a COM or Server link, the stream is flushed for every
        /// type except the five listed, which skip flushing. Other link types never flush here.
        /// </summary>
        protected override void OnAfterSendingAllBuffer(TsSerialProperties portProperties)
        {
            switch (Equip.GroupConnectionDef.Type)
            {
                case ConnectionTypeEnum.COM:
                case ConnectionTypeEnum.Server:
                    switch (EquipTypeInfo.Code)
                    {
                        case EquipTypeCodeEnum.VKT_7:
                        case EquipTypeCodeEnum.TV7:
                        case EquipTypeCodeEnum.ApzTs11:
                        case EquipTypeCodeEnum.VKT_7M:
                        case EquipTypeCodeEnum.TV7M:
                            break;
                        default:
                            portProperties.FlushStream();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Null means this driver makes no type-specific decision. Only TEM104 answers, by
        /// delegating to TemTesmartDriver; a null EquipTypeInfo also gives null.
        /// </summary>
        protected override bool? OnStopRequestOnError(EquipRequest equipRequest, ErrorEnum error)
        {
            bool? isStopRequest = null;
            if (EquipTypeInfo != null)
            {
                switch (EquipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.TEM104:
                        isStopRequest = TemTesmartDriver.OnStopRequestOnErrorInternal(equipRequest, error);
                        break;
                }
            }
            return isStopRequest;
        }

        #endregion
    }
}
