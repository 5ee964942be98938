/*
 * Builds request frames for KM-5 processor modules and turns their replies into "value\tunit"
 * strings or archive and journal rows. On the request side, OnProcessRequestReadInternal lays out
 * a zeroed frame and puts a format code at byte 4. OnCompleteRequestData then writes the bus
 * address, for km_5_200 overwrites byte 3 with a channel or stage index, and appends the checksum.
 * On the response side, OnProcessResponse checks the length and the echoed command byte, then
 * hands off to GetParsedParam, GetParsedArchive or ParseJournalString. Multi-channel archive reads
 * keep their progress between request and response in EquipTask.Tag (a KM5TagInfo array) and
 * EquipTask.Stage, re-entering OnProcessRequest once per channel until the last answer completes
 * the row.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using ObvaTo.Data;

    /// <summary>
    /// Holds no fields of its own. All per-read state lives on the task (Tag, Stage, RequestData),
    /// so the same driver instance can serve any task whose state is carried there.
    /// </summary>
    public class KM5Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// Passes the equipment type and protocol straight to the base class. Protocol and
        /// EquipTypeInfo used throughout come from there.
        /// </summary>
        public KM5Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

        /// <summary>
        /// Finishes a frame that OnProcessRequestReadInternal has already sized and filled. The
        /// address and checksum are written in place, so RequestData must be long enough to hold
        /// the address at the front and the checksum at the end.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // The address bytes overwrite the four zero placeholders at the start of the frame.
            byte[] addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            Array.Copy(addr, 0, data.RequestData, 0, addr.Length);

            // Byte 3 is rewritten only for km_5_200. Other KM-5 types keep the address bytes
            // exactly as Protocol.GetAddress produced them.
            if (EquipTypeInfo?.Code == EquipTypeCodeEnum.km_5_200)
            {
                // For the parameter at BaseMinValue1000 or the one after it, a positive
                // ChannelNumber becomes a zero-based index. For example, channel 3 puts 2 into
                // byte 3. ChannelNumber 0 leaves the address byte untouched.
                if ((((data.EquipTask.ReqParam.ParamNumber == DeviceId.BaseMinValue1000) || (data.EquipTask.ReqParam.ParamNumber == DeviceId.BaseMinValue1000 + 1)) &&
                    (data.EquipTask.ReqParam.ChannelNumber > 0)))
                {
                    data.RequestData[3] = (byte)(data.EquipTask.ReqParam.ChannelNumber - 1);
                }
                else if (data.EquipTask.ReqParam.ParamNumber >= DeviceId.BaseArchive /* 1500 */)
                {
                    // Archive and journal parameter numbers take their byte-3 value from the
                    // channel or from the current stage of a multi-channel read.
                    DefineNetworkAddressForArchives(data);
                }
            }

            // The checksum covers every byte except the last two, so it has to be computed after
            // the address and byte-3 writes above. For the usual 16-byte frame it covers indices 0
            // to 13.
            byte[] sum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 2);
            // The checksum is placed so that it ends at the last byte of the frame, filling the
            // two zero CRC placeholders added by OnProcessRequestReadInternal.
            Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
        }

        /// <summary>
        /// Chooses the byte-3 network address for archive and journal requests on km_5_200,
        /// matching the channel that ProcessArchiveRequest is filling the frame for.
        /// </summary>
        private void DefineNetworkAddressForArchives(ProcessRequestData data)
        {
            if (IsGetArchiveStructure(data)) return; // если запрос структуры архивов, сетевой адрес в данном случае не нужен
            if (data.EquipTask.ReqParam.RawDataSize == 1) // если запрашиваем один канал - берем сетевой адрес из канала
            {
                // A single-channel read uses the configured channel, made zero-based: channel 1
                // gives 0.
                data.RequestData[3] = (byte)(data.EquipTask.ReqParam.ChannelNumber - 1);
            }
            else // если запрашиваем несколько каналов - выбираем последовательно сетевые адреса
            {
                // In a multi-channel read, Stage is the index of the channel now being fetched.
                // GetParsedArchive increments it before asking for the next frame, so a
                // three-channel read sends 0, 1 and then 2.
                data.RequestData[3] = (byte)data.EquipTask.Stage;
            }
        }

        /// <summary>
        /// Элементы данных запроса процессорного модуля КМ-5 для режима парсинга.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // The frame is collected in a list and copied to an array at the end. Any early return
            // on error leaves data.RequestData as it was.
            List<byte> request = new List<byte>();
            // заголовок
            request.Add(0); // Адрес (заполнить WriteLocateBusDev) [0]
            request.Add(0); // Адрес (заполнить WriteLocateBusDev) [1]
            request.Add(0); // Адрес (заполнить WriteLocateBusDev) [2]
            request.Add(0); // Адрес (заполнить WriteLocateBusDev) [3]
            // данные
            for (int i = 0; i < 10; i++) request.Add(0); // заполнить нулями длину блоков буфера [4-12]

            // Partial archive and partial journal frames are filled by the matching KM5TagInfo.
            // Every other format sets only byte 4, plus byte 5 for journals.
            if (data.EquipTask.ReqParam.Format == ParameterFormat.BaseArchivePart ||
                data.EquipTask.ReqParam.Format == ParameterFormat.JournalPartSpecEvents)
            { // частичный архив || частичный журнал
                ProcessArchiveRequest(data, request);
            }
            else
            {
                switch (data.EquipTask.ReqParam.Format)
                {
                    // Linear and P2Str requests keep command byte 0.
                    case ParameterFormat.Linear:
                    case ParameterFormat.P2Str:
                        request[4] = 0;
                        break;
                    // These request formats send a different ParameterFormat constant than the one
                    // they were requested with. GetParsedParam later switches on the request
                    // format to pick offsets.
                    case ParameterFormat.ChannelData1Byte:
                        request[4] = ParameterFormat.DataChannel1Byte;
                        break;
                    case ParameterFormat.ChannelAlgorithm:
                        request[4] = ParameterFormat.DataChannelAlgorithm;
                        break;
                    case ParameterFormat.BinaryChannelAlgorithm:
                        request[4] = ParameterFormat.DataBinaryChannelAlgorithm;
                        break;
                    case ParameterFormat.BaseJournalSpecEvents:

                        // Version gating reads the KM5_VERSION setting as two numeric parts. When
                        // GetVersionParts returns null, the check is skipped, byte 4 stays 0, and
                        // the frame is still built and reported Ok.
                        List<int> zav = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings[EquipDefinitionSettingsItem.KM5_VERSION], 2, 2);
                        if (zav != null)
                        {
                            Version vzav = new Version(zav[0], zav[1]);
                            // Three journal reads are refused on older firmware.
                            // KotelScheduledEvents with AlgorithmCode 1 or more needs 1.58, so
                            // 1.57 is refused and 1.58 passes. TurbineJournalScheduledEvents needs
                            // 1.59, and TurbineTimedJournalEvents needs 1.86.
                            if (((data.EquipTask.ReqParam.ReadCode == ReadCodeEnum.KotelScheduledEvents) &&
                                 (data.EquipTask.ReqParam.AlgorithmCode >= 1) && (vzav < new Version(1, 58))) ||
                                 ((data.EquipTask.ReqParam.ReadCode == ReadCodeEnum.TurbineJournalScheduledEvents) &&
                                 (vzav < new Version(1, 59))) ||
                                 ((data.EquipTask.ReqParam.ReadCode == ReadCodeEnum.TurbineTimedJournalEvents) &&
                                 (vzav < new Version(1, 86))))
                            {
                                // Returning here skips the CRC placeholders and the array copy, so
                                // no new frame is produced for this task.
                                data.Error = ErrorEnum.Cannot_Make_Request_Excess_Version;
                                return;
                            }
                            request[4] = ParameterFormat.BaseJournalSpecEvents;
                            // Only the low 8 bits of ReadCode fit in the byte. For example, a code
                            // of 0x123 would send 0x23.
                            request[5] = (byte)(data.EquipTask.ReqParam.ReadCode & 0xFF); // код чтения через Aux
                        }
                        break;
                    case ParameterFormat.PidRegulators:

                        // PID regulator reads are refused below firmware 2.10.
                        List<int> zpr = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings[EquipDefinitionSettingsItem.KM5_VERSION], 2, 2);
                        if (zpr != null)
                        {
                            Version vzpr = new Version(zpr[0], zpr[1]);
                            if (vzpr < new Version(2, 10))
                            {
                                data.Error = ErrorEnum.Cannot_Make_Request_Excess_Version;
                                return;
                            }
                            request[4] = ParameterFormat.PidRegulators;
                        }
                        break;

                    case ParameterFormat.ChannelData:

                        // Channel data needs firmware 2.10 or newer. On km_5_60 it is further
                        // filtered by the Units1 and Units2 configuration, because some channel
                        // codes and parameter ids are refused for a given layout.
                        List<int> zed = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings[EquipDefinitionSettingsItem.KM5_VERSION], 2, 2);
                        if (zed != null)
                        {
                            Version vzed = new Version(zed[0], zed[1]);
                            if (vzed < new Version(2, 10))
                            {
                                data.Error = ErrorEnum.Cannot_Make_Request_Excess_Version;
                                return;
                            }
                            if (EquipTypeInfo?.Code == EquipTypeCodeEnum.km_5_60)
                            {
                                // Units1 3 refuses channel codes 5 and 6. Units1 5 refuses code 6
                                // and the two BD_*US ids. Units1 6 refuses the BD_*US ids and then
                                // one of two id groups depending on Units2. Any other Units1 value
                                // refuses codes 3, 5 and 6.
                                switch (data.EquipTask.Equip.EquipDef.Settings.Units1)
                                {
                                    case 3:
                                        if (data.EquipTask.ReqParam.ChannelCode == 5 || data.EquipTask.ReqParam.ChannelCode == 6)
                                        {
                                            data.Error = ErrorEnum.Device_Param_Invalid;
                                            return;
                                        }
                                        break;
                                    case 5:
                                        if (data.EquipTask.ReqParam.ChannelCode == 6 ||
                                            data.EquipTask.ReqParam.Id == DeviceId.BD_B1US ||
                                            data.EquipTask.ReqParam.Id == DeviceId.BD_B2US)
                                        {
                                            data.Error = ErrorEnum.Device_Param_Invalid;
                                            return;
                                        }
                                        break;
                                    case 6:
                                        if (data.EquipTask.ReqParam.Id == DeviceId.BD_B1US ||
                                            data.EquipTask.ReqParam.Id == DeviceId.BD_B2US)
                                        {
                                            data.Error = ErrorEnum.Device_Param_Invalid;
                                            return;
                                        }
                                        else if (data.EquipTask.Equip.EquipDef.Settings.Units2 == 1)
                                        {
                                            if (data.EquipTask.ReqParam.Id == DeviceId.BD_B1URS ||
                                                data.EquipTask.ReqParam.Id == DeviceId.BD_B2URS ||
                                                data.EquipTask.ReqParam.Id == DeviceId.BD_D1MR ||
                                                data.EquipTask.ReqParam.Id == DeviceId.BD_D2MR)
                                            {
                                                data.Error = ErrorEnum.Device_Param_Invalid;
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            if (data.EquipTask.ReqParam.Id == DeviceId.BD_B1UR ||
                                                data.EquipTask.ReqParam.Id == DeviceId.BD_B2UR ||
                                                data.EquipTask.ReqParam.Id == DeviceId.BD_D1MT ||
                                                data.EquipTask.ReqParam.Id == DeviceId.BD_D2MT)
                                            {
                                                data.Error = ErrorEnum.Device_Param_Invalid;
                                                return;
                                            }
                                        }
                                        break;
                                    default:
                                        if (data.EquipTask.ReqParam.ChannelCode == 3 ||
                                            data.EquipTask.ReqParam.ChannelCode == 5 ||
                                            data.EquipTask.ReqParam.ChannelCode == 6)
                                        {
                                            data.Error = ErrorEnum.Device_Param_Invalid; //"Тип протокола без текущего ВПУ"
                                            return;
                                        }
                                        break;
                                }
                            }
                            request[4] = ParameterFormat.ChannelData;
                        }
                        break;

                    case ParameterFormat.BinaryDataEb:

                        // Binary Eb data is refused below firmware 1.59.
                        List<int> zeb = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings[EquipDefinitionSettingsItem.KM5_VERSION], 2, 2);
                        if (zeb != null)
                        {
                            Version vzeb = new Version(zeb[0], zeb[1]);
                            if (vzeb < new Version(1, 59))
                            {
                                data.Error = ErrorEnum.Cannot_Make_Request_Excess_Version;
                                return;
                            }
                            request[4] = ParameterFormat.BinaryDataEb;
                        }
                        break;
                    default:
                        // A request format not listed in this switch produces no frame and is
                        // reported as an invalid formula.
                        data.Error = ErrorEnum.Formula_Invalid;
                        return;
                }
            }
            // The two zero bytes are placeholders that OnCompleteRequestData overwrites with the
            // checksum.
            request.Add(0); // CRC
            request.Add(0); // CRC
            // A fresh array replaces the previous RequestData, so its length always equals the
            // number of bytes collected here.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Fills the data bytes of partial archive and partial journal frames. A structure request
        /// is sent as a full-archive command with the remaining bytes left at zero.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.ReqParam.Format == ParameterFormat.BaseArchivePart) /* 15 */	// частичный архив
            {
                if (IsGetArchiveStructure(data)) // если запрос структуры архивов
                {
                    // The structure pass asks for the full archive so that GetParsedArchive can
                    // build headers and create the per-channel tag array.
                    request[4] = ParameterFormat.BaseArchive; // 9 - полный архив
                    return;
                }
                // Relies on the array that the structure pass of GetParsedArchive stored in Tag,
                // whose length equals RawDataSize.
                KM5TagInfo[] tagKm5 = (KM5TagInfo[])data.EquipTask.Tag;
                if (data.EquipTask.ReqParam.RawDataSize == 1) // если запрашиваем один канал
                {
                    tagKm5[0].FillRequestArchive(data, request);
                }
                else // если запрашиваем несколько каналов
                {
                    // Stage selects the channel tag. This is the same index that
                    // DefineNetworkAddressForArchives writes into byte 3, so the frame body and
                    // the address refer to the same channel.
                    int k = data.EquipTask.Stage; // ноер текущего канала
                    tagKm5[k].FillRequestArchive(data, request); // заполнить запрос
                }
                // Tag is written back after the tag has filled the request, keeping the array that
                // the response side reads.
                data.EquipTask.Tag = tagKm5; // сохранить масссив структур native данных
            }
            else if (data.EquipTask.ReqParam.Format == ParameterFormat.JournalPartSpecEvents) /* 16 */// частичный журнал
            {
                if (IsGetArchiveStructure(data)) // если запрос структуры журнала
                {
                    request[4] = ParameterFormat.BaseArchive; // 9
                    return;
                }
                // Journal reads always use a single new tag for the zero-based configured channel.
                // Tag is replaced on every journal request, so no journal state carries over from
                // earlier requests.
                KM5TagInfo[] tagKm5 = new KM5TagInfo[1];
                tagKm5[0] = new KM5TagInfo(data.EquipTask.ReqParam.ChannelNumber - 1);
                tagKm5[0].FillRequestJournal(data, request);
                data.EquipTask.Tag = tagKm5; // сохранить масссив структур native данных
            }
        }

        /// <summary>
        /// Validates a reply and turns it into data.Value. Device status codes come back in byte 4
        /// in place of the echoed command.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Reply length must be a whole number of 8-byte blocks: 16 or 24 bytes pass, 15 is
            // rejected.
            if (data.ResponseData.Length % 8 != 0)
            {
                data.Error = ErrorEnum.Device_Response_Invalid_Length;
                return;
            }
            // Parse-only tasks were never sent by this driver, so there is no request command to
            // compare against.
            if (!data.EquipTask.IsParseOnly)
            {
                // A matching byte 4 means the device accepted the command. Any other value there
                // is treated as a status code.
                if (data.ResponseData[4] != data.EquipTask.RequestData[4])
                {
                    switch (data.ResponseData[4])
                    {
                        case 0xEF:
                            data.Error = ErrorEnum.Device_Response_CRC_Invalid;
                            return;
                        case 0xF0:

                            // On 0xF0 for a new-style command, each tag is switched once to the
                            // old command and the request is re-issued without reporting an error.
                            // If a later 0xF0 arrives, the flags are already set and the reply
                            // falls through to NotFound_Parameter.
                            if ((data.EquipTask?.RequestData != null) && (data.EquipTask.RequestData.Length != 0))
                            {
                                if (KM5TagInfo.CommandsNew.Contains(data.EquipTask.RequestData[4]))
                                {
                                    KM5TagInfo[] tagKm5 = data.EquipTask.Tag as KM5TagInfo[];
                                    if ((tagKm5 != null) && (tagKm5.Length != 0))
                                    {
                                        if (tagKm5.All(it => it.needOldCommand == false))
                                        {
                                            // Setting needOldCommand on every tag, not just the
                                            // current one, keeps all channels of a multi-channel
                                            // read on the same command style.
                                            tagKm5.ForEach(it => it.needOldCommand = true);

                                            OnProcessRequest(data);

                                            return;
                                        }
                                    }
                                }
                            }

                            data.Error = ErrorEnum.Device_Response_NotFound_Parameter;
                            return;
                        // The remaining status bytes each map to their own error. Any unlisted
                        // mismatched byte is reported as an invalid command.
                        case 0xF1:
                            data.Error = ErrorEnum.Device_Response_NotFound_Channel;
                            return;
                        case 0xFB:
                            data.Error = ErrorEnum.Device_Response_NotFound_Type_Group;
                            return;
                        case 0xFC:
                            data.Error = ErrorEnum.Device_Response_NotFound_Type;
                            return;
                        case 0xFD:
                            data.Error = ErrorEnum.Device_Response_NotFound_Offset;
                            return;
                        case 0xFE:
                            data.Error = ErrorEnum.Device_Response_NotFound_Length;
                            return;
                        case 0xFF:
                            data.Error = ErrorEnum.Device_Response_Invalid_Request;
                            return;
                        default:
                            data.Error = ErrorEnum.Device_Response_Invalid_Command;
                            return;
                    }
                }
            }

            string result = string.Empty;
            // In parse-only mode, ParamNumber decides the output. BaseMinValue1000 gives a single
            // value, BaseArchive and above give an archive row, and anything else ends with an
            // empty Value and Ok.
            if (data.EquipTask.IsParseOnly)
            {
                if (data.EquipTask.ReqParam.ParamNumber == DeviceId.BaseMinValue1000)
                {
                    result = DriverHelper.SetFrames(GetParsedParam(data));
                }
                else if (data.EquipTask.ReqParam.ParamNumber >= DeviceId.BaseArchive /* 1500 */)
                {
                    result = DriverHelper.SetFramesAndJoin(GetParsedArchiveFromAsd(data));
                }
                data.Value = result;
                data.Error = ErrorEnum.Ok;
                return;
            }
            // In normal mode, the request format chooses the parser: partial archive, partial
            // journal, or a single parameter for everything else.
            if (data.EquipTask.ReqParam.Format == ParameterFormat.BaseArchivePart) /* 15 */
            {
                result = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else if (data.EquipTask.ReqParam.Format == ParameterFormat.JournalPartSpecEvents) /* 16 */
            {
                result = DriverHelper.SetFramesAndJoin(ParseJournalString(data));
            }
            else
            {
                result = DriverHelper.SetFrames(GetParsedParam(data));
            }
            // Parsers report problems through data.Error. Only Ok and Retry_Request let the result
            // through, and both end as Ok below.
            if (data.Error != ErrorEnum.Retry_Request && data.Error != ErrorEnum.Ok) return;

            data.TableKey = data.EquipTask.RowKey;
            data.Value = result;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Reads one value out of the reply. The payload starts at byte 5, after the four address
        /// bytes and the command byte. The value is returned as "value\tunit", or as an empty
        /// string when the unit is unknown.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object val = null;
            byte[] dataBuf = data.ResponseData;
            switch (data.EquipTask.ReqParam.Format)
            {
                case ParameterFormat.Linear:
                    // Takes bytes 5 to 8 and reverses them, so byte 8 comes first before BCD
                    // decoding.
                    val = GetLongFromBCD(dataBuf.Skip(5).Take(4).Reverse().ToArray());
                    break;
                case ParameterFormat.ChannelData1Byte:
                    // Single-byte channel data is the byte at index 9.
                    val = dataBuf[9];
                    break;
                case ParameterFormat.P2Str:
                    // P2Str builds text from two slices: five bytes at 5 to 9 and four bytes at 11
                    // to 14.
                    byte[] numfunkn = new byte[5];
                    Array.Copy(dataBuf, 5, numfunkn, 0, 5);
                    byte[] typeversion = new byte[4];
                    Array.Copy(dataBuf, 11, typeversion, 0, 4);
                    val += System.Text.Encoding.Default.GetString(typeversion).Replace(" ", "");
                    // The suffix depends on whether the compacted type text already contains the
                    // digit 5. For example, text "AB" becomes "AB-5 ", while text that holds a 5
                    // gets just a space.
                    val += val.ToString().Contains("5") ? " " : "-5 ";
                    val += System.Text.Encoding.Default.GetString(numfunkn).Replace("\0", " ");
                    // Byte 13 falls inside the four-byte type/version slice. When it equals 50, "
                    // new" is appended.
                    if (dataBuf[13] == 50) val += " new";
                    break;
                case ParameterFormat.Datetime:
                    // The date is decoded from BCD starting at offset 6. On failure val stays
                    // null, but the unit lookup and formatting below still run, with the error
                    // already set.
                    if (KM5TagInfo.GetParsedKM5DateTimeFromBCD(data, dataBuf, 6, out DateTime dt))
                    {
                        val = dt;
                    }
                    else
                    {
                        data.Error = ErrorEnum.Device_Value_Invalid;
                    }
                    break;
                case ParameterFormat.Hex8:
                    var bytes = dataBuf.Skip(5).Take(8);
                    bool isLe = true;
                    // The eight bytes from offset 5 are turned into hex text with little-endian
                    // order requested. Both arguments are passed by reference.
                    val = HexString.FromBytes(ref bytes, ref isLe);
                    break;
                case ParameterFormat.DataChannelAlgorithm:
                    // Each algorithm code picks a 4-byte float at offset 5 + 4 × code: code 0
                    // reads offset 5 and code 5 reads offset 25. An unlisted code leaves val null.
                    switch (data.EquipTask.ReqParam.AlgorithmCode)
                    {
                        case 0:
                            val = BitConverter.ToSingle(dataBuf, 5);
                            break;//ТНВ(t)
                        case 1:
                            val = BitConverter.ToSingle(dataBuf, 9);
                            break;//ТВВ(t)
                        case 2:
                            val = BitConverter.ToSingle(dataBuf, 13);
                            break;//ТПВ(t)
                        case 3:
                            val = BitConverter.ToSingle(dataBuf, 17);
                            break;//qе
                        case 4:
                            val = BitConverter.ToSingle(dataBuf, 21);
                            break;//qm
                        case 5:
                            val = BitConverter.ToSingle(dataBuf, 25);
                            break;//ТПС(t)
                    }
                    break;
                case ParameterFormat.DataBinaryChannelAlgorithm:
                    // Same offset rule as the channel algorithm table: code 3 reads offset 17 and
                    // code 7 reads offset 33.
                    switch (data.EquipTask.ReqParam.AlgorithmCode)
                    {
                        case 3:
                            val = BitConverter.ToSingle(dataBuf, 17);
                            break;//qе
                        case 7:
                            val = BitConverter.ToSingle(dataBuf, 33);
                            break;//бt(t)
                    }
                    break;
                case ParameterFormat.BinaryDataEb:
                    // Same 5 + 4 × code rule: code 9 reads offset 41 and code 15 reads offset 65.
                    switch (data.EquipTask.ReqParam.AlgorithmCode)
                    {
                        case 5:
                            val = BitConverter.ToSingle(dataBuf, 25);
                            break;//qдо-qд(t)
                        case 6:
                            val = BitConverter.ToSingle(dataBuf, 29);
                            break;//[qн-qд](t)
                        case 9:
                            val = BitConverter.ToSingle(dataBuf, 41);
                            break;// qдп(t)
                        case 10:
                            val = BitConverter.ToSingle(dataBuf, 45);
                            break;//qд(t)
                        case 13:
                            val = BitConverter.ToSingle(dataBuf, 57);
                            break;//[qе-k4qд](t)
                        case 14:
                            val = BitConverter.ToSingle(dataBuf, 61);
                            break;// t вн
                        case 15:
                            val = BitConverter.ToSingle(dataBuf, 65);
                            break;// tво
                    }
                    break;
                case ParameterFormat.ChannelData:
                    // km_5_200 is always treated as Units1 One. Units2 is forced to 0 for km_5_200
                    // and km_5_203, so the six-unit registration branch below never applies to
                    // them.
                    int units1 = EquipTypeInfo?.Code == EquipTypeCodeEnum.km_5_200 ? EquipRefSettingsUnits1.One : data.EquipTask.Equip.EquipDef.Settings.Units1;
                    int units2 = EquipTypeInfo?.Code != EquipTypeCodeEnum.km_5_200 && EquipTypeInfo?.Code != EquipTypeCodeEnum.km_5_203 ? data.EquipTask.Equip.EquipDef.Settings.Units2 : 0;
                    switch (data.EquipTask.ReqParam.AlgorithmCode)
                    {
                        case ChannelAlgorithmCodeEnum.tsv:
                            val = BitConverter.ToSingle(dataBuf, 13);
                            break; // tsv
                        case ChannelAlgorithmCodeEnum.tov:
                            val = BitConverter.ToSingle(dataBuf, 17);
                            break; // tvo
                        case ChannelAlgorithmCodeEnum.tpv:
                            val = BitConverter.ToSingle(dataBuf, 21);
                            break; // tpv
                        case ChannelAlgorithmCodeEnum.tnv:
                            // With the six-unit layout in registration mode, the NV channel reads
                            // tnv at 25 and any other channel reads offset 13. All other layouts
                            // read 25.
                            if (units1 == EquipRefSettingsUnits1.Six && units2 == EquipRefSettingsUnits2.Registriruem)
                            {
                                if (data.EquipTask.ReqParam.ChannelCode == ReqParamChannelCode.NVChannel)
                                {
                                    val = BitConverter.ToSingle(dataBuf, 25);
                                }
                                else
                                {
                                    val = BitConverter.ToSingle(dataBuf, 13);
                                }
                            }
                            else
                            {
                                val = BitConverter.ToSingle(dataBuf, 25);
                            }
                            break; // tnv
                        case ChannelAlgorithmCodeEnum.qenv:
                            // qenv follows the same split as tnv: offset 29 for the NV channel in
                            // the six-unit registration layout, offset 17 for other channels
                            // there, and 29 otherwise.
                            if (units1 == EquipRefSettingsUnits1.Six && units2 == EquipRefSettingsUnits2.Registriruem)
                            {
                                if (data.EquipTask.ReqParam.ChannelCode == ReqParamChannelCode.NVChannel)
                                {
                                    val = BitConverter.ToSingle(dataBuf, 29);
                                }
                                else
                                {
                                    val = BitConverter.ToSingle(dataBuf, 17);
                                }
                            }
                            else
                            {
                                val = BitConverter.ToSingle(dataBuf, 29);
                            }
                            break; // qenv
                        case ChannelAlgorithmCodeEnum.hgs:
                            val = BitConverter.ToSingle(dataBuf, 33);
                            break; // hgs
                        case ChannelAlgorithmCodeEnum.dgs:
                            val = BitConverter.ToSingle(dataBuf, 37);
                            break; // dgs
                    }
                    break;

                case 8: // запрашиваемый параметр (выход ДС)
                    // AlgorithmCode is a bit index into the payload. Bit 11 lands in byte 5 + 1 =
                    // 6, shifted right by 3. The shifted byte is then masked with ChannelCode, and
                    // any nonzero result gives 1.
                    int currBit = data.EquipTask.ReqParam.AlgorithmCode;
                    int currAddr = currBit / 8;
                    val = ((dataBuf[currAddr + 5] >> (currBit - currAddr * 8)) & data.EquipTask.ReqParam.ChannelCode) == 0 ? 0 : 1;
                    break;
            }
            // A missing unit fails the whole value, even when a number was read.
            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.Device_Unit_Invalid;
                return string.Empty;
            }
            return string.Format("{0}\t{1}", ConvertDataValueToStrValue(val, true), MeasureUnitHelper.MeasureUnitToString(measureUnitInfo));
        }

        /// <summary>
        /// Handles partial-archive replies in two passes. The structure pass returns headers and
        /// creates one KM5TagInfo per channel in Tag. Data passes collect one reply per channel and
        /// emit a row only when every channel's answer is in and the device date matches the
        /// expected row time.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> result = new List<string>();

            if (IsGetArchiveStructure(data))
            {
                result.Add("Time");
                int units1 = EquipTypeInfo?.Code == EquipTypeCodeEnum.km_5_200 ? EquipRefSettingsUnits1.One : data.EquipTask.Equip.EquipDef.Settings.Units1;

                // The array length equals RawDataSize. ProcessArchiveRequest and the data pass
                // index it by Stage, so the two must agree.
                KM5TagInfo[] tagKm5 = new KM5TagInfo[data.EquipTask.ReqParam.RawDataSize];
                if (data.EquipTask.ReqParam.RawDataSize == 1)
                {
                    tagKm5[0] = new KM5TagInfo(data.EquipTask.ReqParam.ChannelNumber - 1);
                    result.AddRange(KM5Field.GetKM5ArchiveFieldHeaders(units1, data, data.EquipTask.ReqParam.ChannelNumber));
                }
                else
                {
                    for (int i = 0; i < tagKm5.Length; i++)
                    {
                        // Multi-channel reads cover channels 1 to RawDataSize. RawDataSize 3 gives
                        // tags 0, 1 and 2 and header sets for channels 1, 2 and 3.
                        tagKm5[i] = new KM5TagInfo(i);
                        result.AddRange(KM5Field.GetKM5ArchiveFieldHeaders(units1, data, i + 1));
                    }
                }
                data.EquipTask.Tag = tagKm5;
            }
            else
            {
                KM5TagInfo[] tagKm5;
                // TimeStampRow is the archive time the task expects. The device's own record date
                // is compared against it below.
                ArchiveTimeStamp realDeviceArchiveTime = data.EquipTask.TimeStampRow;
                if (data.EquipTask.ReqParam.RawDataSize == 1)
                {
                    tagKm5 = (KM5TagInfo[])data.EquipTask.Tag;
                    tagKm5[0].ResponseAnswer(data);
                    data.EquipTask.Tag = tagKm5;
                    // A parse error reported by the tag ends the pass with an empty list and keeps
                    // that error.
                    if (data.Error != ErrorEnum.Retry_Request && data.Error != ErrorEnum.Ok) return result;
                    if (tagKm5[0].NeedRetry())
                    {
                        // When the tag asks for a retry, the same channel request is sent again
                        // and nothing is emitted for this reply.
                        OnProcessRequest(data);
                        return result;
                    }
                    if (tagKm5[0].RequiredArchiveDate != null)
                    {
                        ArchiveTimeStamp realDeviceReceivedArchiveTime = new ArchiveTimeStamp(data.EquipTask.Span, tagKm5[0].RequiredArchiveDate.Value);
                        // Only an exact match of received and expected archive time, with a
                        // difference of 0, produces data. The row time is the device time mapped
                        // to contract start and back.
                        if (ArchiveTimeStamp.GetDifferenceAbs(realDeviceArchiveTime, realDeviceReceivedArchiveTime) == 0)
                        {
                            ArchiveTimeStamp idx = data.EquipTask.TableContractTime.ArchiveToContractStart(realDeviceReceivedArchiveTime);
                            DateTime convertedToContractTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx);
                            result.Add(convertedToContractTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            result.AddRange(ParseArchive(data));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                            tagKm5[0].Refresh();
                            data.EquipTask.Tag = tagKm5;
                        }
                        else
                        {
                            // On a date mismatch, the row is still emitted, without values, keyed
                            // by the task's RowKey time mapped through contract time.
                            tagKm5[0].Refresh();
                            data.EquipTask.Tag = tagKm5;
                            ArchiveTimeStamp idx = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                        }
                    }
                    else
                    {
                        // вернуть пустые данные с актуальным ключом
                        tagKm5[0].Refresh();
                        data.EquipTask.Tag = tagKm5;
                        ArchiveTimeStamp idx = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                    }

                }
                else
                {
                    tagKm5 = (KM5TagInfo[])data.EquipTask.Tag;
                    int k = data.EquipTask.Stage; // ноер текущего канала
                    tagKm5[k].ResponseAnswer(data); // обработать ответ и сохранить структуру в native
                    data.EquipTask.Tag = tagKm5;
                    if (data.Error != ErrorEnum.Retry_Request && data.Error != ErrorEnum.Ok) return result;
                    if (tagKm5[k].NeedRetry()) // если получили нулевой текущий архив
                    {
                        OnProcessRequest(data);
                        return result;
                    }
                    // Stage moves on before the next request is built, so the request side
                    // addresses the next channel. With RawDataSize 3, k = 0 and k = 1 each trigger
                    // a new request, and k = 2 assembles the row.
                    data.EquipTask.Stage++; // перейти на query различных архивов (слоев) этого сканирования
                    if (k < data.EquipTask.ReqParam.RawDataSize - 1) // если текущий слой еще не последний
                    {
                        OnProcessRequest(data);
                        return result;
                    }
                    // послать запрос следующего архива (для предыдущего тыка)
                    else if (k == data.EquipTask.ReqParam.RawDataSize - 1) // если текущий слой последний
                    {
                        // Every channel must have returned a date. Only channel 0's date is
                        // compared with the expected time.
                        if (tagKm5.All(i => i.RequiredArchiveDate != null))
                        {
                            ArchiveTimeStamp realDeviceReceivedArchiveTime = new ArchiveTimeStamp(data.EquipTask.Span, tagKm5[0].RequiredArchiveDate.Value);
                            if (ArchiveTimeStamp.GetDifferenceAbs(realDeviceArchiveTime, realDeviceReceivedArchiveTime) == 0)
                            {
                                ArchiveTimeStamp idx = data.EquipTask.TableContractTime.ArchiveToContractStart(realDeviceReceivedArchiveTime);
                                DateTime convertedToContractTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx);
                                result.Add(convertedToContractTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                                result.AddRange(ParseArchive(data));
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                                for (int i = 0; i < tagKm5.Length; i++) tagKm5[i].Refresh();
                                // Resetting Stage to 0 and refreshing every tag prepares the next
                                // row to start again from the first channel.
                                data.EquipTask.Stage = 0;
                                data.EquipTask.Tag = tagKm5;
                            }
                            else
                            {
                                for (int i = 0; i < tagKm5.Length; i++) tagKm5[i].Refresh();
                                data.EquipTask.Stage = 0;
                                data.EquipTask.Tag = tagKm5;
                                ArchiveTimeStamp idx = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < tagKm5.Length; i++) tagKm5[i].Refresh();
                            data.EquipTask.Stage = 0;
                            data.EquipTask.Tag = tagKm5;
                            ArchiveTimeStamp idx = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(idx));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the saved per-channel buffers into values, ordered by channel and then by table
        /// field. Each value is a float read at the position the vendor layout gives for that field
        /// name.
        /// </summary>
        private IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> result = new List<string>();

            int units1 = EquipTypeInfo?.Code == EquipTypeCodeEnum.km_5_200 ? EquipRefSettingsUnits1.One : data.EquipTask.Equip.EquipDef.Settings.Units1;

            List<TableFieldInfo>[] tableFields = new List<TableFieldInfo>[data.EquipTask.ReqParam.RawDataSize];
            List<TableFieldInfo>[] processFields = new List<TableFieldInfo>[data.EquipTask.ReqParam.RawDataSize];
            List<KM5Field>[] vendorFields = new List<KM5Field>[data.EquipTask.ReqParam.RawDataSize];
            for (int k = 0; k < data.EquipTask.ReqParam.RawDataSize; k++)
            {
                if (data.EquipTask.ReqParam.RawDataSize == 1) // если запрашиваем один канал
                {
                    tableFields[k] = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();
                    // Table fields are intersected with the fields the firmware version provides.
                    // The vendor list supplies the byte position of each field in the buffer.
                    processFields[k] = KM5Field.GetIntersectionOfArchiveFieldsByVersion(units1, data, tableFields[k], data.EquipTask.ReqParam.ChannelNumber).ToList();
                    vendorFields[k] = KM5Field.GetKM5ArchiveFieldsByVersion(units1, data, data.EquipTask.ReqParam.ChannelNumber).ToList();
                }
                else
                {
                    // In multi-channel reads, a channel takes only table fields whose name ends
                    // with its number. For example, channel 2 keeps names ending in "2".
                    tableFields[k] = EquipTypeInfo
                        .Tables[data.EquipTask.ReqParam.Id].Fields
                        .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null)
                        .Where(f => f.Name.EndsWith((k + 1).ToString())).ToList();
                    processFields[k] = KM5Field.GetIntersectionOfArchiveFieldsByVersion(units1, data, tableFields[k], k + 1).ToList();
                    vendorFields[k] = KM5Field.GetKM5ArchiveFieldsByVersion(units1, data, k + 1).ToList();
                }
            }
            object value = null;
            KM5TagInfo[] tagKm5 = (KM5TagInfo[])data.EquipTask.Tag;
            for (int k = 0; k < data.EquipTask.ReqParam.RawDataSize; k++)
            {
                foreach (var field in processFields[k])
                {
                    if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                    {
                        int position;
                        // A channel with no received buffer still emits an empty string for each
                        // field, so columns stay aligned. A field whose name has no vendor
                        // position emits nothing.
                        if (tagKm5[k].ReceivedBuffer != null)
                        {
                            if ((position = KM5Field.GetPositionByName(vendorFields[k], field.Name)) != -1)
                            {
                                value = null;
                                value = BitConverter.ToSingle(tagKm5[k].ReceivedBuffer, position);
                                result.Add(ConvertDataValueToStrValue(value, true));
                            }
                        }
                        else
                        {
                            result.Add(string.Empty);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The parse-only counterpart of GetParsedArchive, for one channel, keeping a single
        /// KM5TagInfo (not an array) in Tag. Units1 always comes from settings here, with no
        /// km_5_200 override.
        /// </summary>
        private IEnumerable<string> GetParsedArchiveFromAsd(ProcessResponseData data)
        {
            List<string> result = new List<string>();
            if (IsGetArchiveStructure(data))
            {
                result.Add("Time");

                int units1 = data.EquipTask.Equip.EquipDef.Settings.Units1;

                KM5TagInfo tagKm5 = new KM5TagInfo(data.EquipTask.ReqParam.ChannelNumber - 1);
                data.EquipTask.Tag = tagKm5;
                result.AddRange(KM5Field.GetKM5ArchiveFieldHeaders(units1, data, data.EquipTask.ReqParam.ChannelNumber));
            }
            else
            {
                KM5TagInfo tagKm5 = (KM5TagInfo)data.EquipTask.Tag;
                // The record date is decoded from BCD at offset 6 and used as the row time without
                // checking whether decoding succeeded.
                KM5TagInfo.GetParsedKM5DateTimeFromBCD(data, data.ResponseData, 6, out DateTime rt);
                tagKm5.RequiredArchiveDate = rt;

                result.Add(tagKm5.RequiredArchiveDate.Value.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                // The reply is copied into the tag's buffer because ParseArchiveFromAsd reads
                // values from the tag, not from the response.
                tagKm5.ReceivedBuffer = new byte[data.ResponseData.Length];
                Array.Copy(data.ResponseData, tagKm5.ReceivedBuffer, data.ResponseData.Length);
                result.AddRange(ParseArchiveFromAsd(data));
                tagKm5.Refresh();
                data.EquipTask.Tag = tagKm5;
            }
            return result;
        }

        /// <summary>
        /// Single-channel version of ParseArchive, reading from the KM5TagInfo stored in Tag by
        /// GetParsedArchiveFromAsd. Same rules apply: an empty string when there is no buffer, and
        /// nothing for an unmapped field.
        /// </summary>
        private IEnumerable<string> ParseArchiveFromAsd(ProcessResponseData data)
        {
            List<string> result = new List<string>();

            int units1 = data.EquipTask.Equip.EquipDef.Settings.Units1;

            List<TableFieldInfo> tableFields = new List<TableFieldInfo>();
            List<TableFieldInfo> processFields = new List<TableFieldInfo>();
            List<KM5Field> vendorFields = new List<KM5Field>();
            tableFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();
            processFields = KM5Field.GetIntersectionOfArchiveFieldsByVersion(units1, data, tableFields, data.EquipTask.ReqParam.ChannelNumber).ToList();
            vendorFields = KM5Field.GetKM5ArchiveFieldsByVersion(units1, data, data.EquipTask.ReqParam.ChannelNumber).ToList();

            object value = null;
            KM5TagInfo tagKm5 = (KM5TagInfo)data.EquipTask.Tag;
            foreach (var field in processFields)
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    int position;
                    if (tagKm5.ReceivedBuffer != null)
                    {
                        if ((position = KM5Field.GetPositionByName(vendorFields, field.Name)) != -1)
                        {
                            value = null;
                            value = BitConverter.ToSingle(tagKm5.ReceivedBuffer, position);
                            result.Add(ConvertDataValueToStrValue(value, true));
                        }
                    }
                    else
                    {
                        result.Add(string.Empty);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one journal row: RowKey index, decoded date, then one value per field known to
        /// both the table and the firmware version. The structure pass returns only headers.
        /// </summary>
        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
        {
            List<string> result = new List<string>();
            if (IsGetArchiveStructure(data))
            {
                result.Add("Index");
                result.Add("Time");
                result.AddRange(KM5Field.GetKM5JournalFieldHeaders(data));
            }
            else
            {
                int k = data.EquipTask.RowKey.GetIndex();
                // An undecodable date yields an empty row under the requested key, and Ok, so the
                // read moves on rather than failing.
                if (!KM5TagInfo.GetParsedKM5DateTimeFromBCD(data, data.ResponseData, 6, out DateTime dt))
                {
                    data.TableKey = data.EquipTask.RowKey;
                    result.AddRange(GetStringsNoData(k));
                    data.Error = ErrorEnum.Ok;
                    return result;
                }

                List<TableFieldInfo> tableFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                    .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null)
                    .ToList();
                List<TableFieldInfo> processFields = KM5Field.GetIntersectionOfJournalFieldsByVersion(data, tableFields)
                    .ToList();
                List<KM5Field> vendorFields = KM5Field.GetKM5JournalFieldsByVersion(data)
                    .ToList();

                result.Add(k.ToString());
                result.Add(dt.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                object nativeValue = null;
                foreach (var field in processFields)
                {
                    int position;
                    if ((position = KM5Field.GetPositionByName(vendorFields, field.Name)) != -1)
                    {
                        switch (field.Name)
                        {
                            // One byte carries two values. The low 7 bits are the code and bit 7
                            // is the flag, so 0x85 gives code 5 with flag 1.
                            case "НС":
                                nativeValue = (byte)(data.ResponseData[position] & 127);
                                break; // получить код нештатной ситуации
                            case "Флаг_устр_НС":
                                nativeValue = (byte)((data.ResponseData[position] & 128) >> 7);
                                break; // получить признак фиксации нештатной ситуации устройств
                            case "Спец_признак":
                                // The special flag keeps the whole byte at the field's position.
                                nativeValue = data.ResponseData[position];
                                break; // специальный признак
                        }
                        result.Add(ConvertDataValueToStrValue(nativeValue, true));
                    }
                } // foreach
            }
            return result;
        }
    }
}
