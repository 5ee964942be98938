/*
 * Builds request frames for a VTD-family meter and turns its replies into tab- and
 * form-feed-separated text cells. The base driver asks OnProcessRequest for a frame. The read or
 * write builder fills in the function, channel and code bytes. OnCompleteRequestData then writes
 * the bus address over the leading bytes and a checksum over the trailing ones. OnProcessResponse
 * strips the reply header with GetClearedData, maps one-byte exception replies to errors, and then
 * branches on ReqParam.Format. The multi-step archive formats (11, 14, 15, 16) keep their progress
 * in EquipTask.Stage and EquipTask.Tag. Stage 0 emits only the column header. In stage 1, formats
 * 11 and 16 call OnProcessRequest again for each remaining queued item. The settings helpers
 * (version, installed channels, installed units) filter table fields the same way for headers and
 * request queues, so the columns and values line up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер прибора ВТД-УВ.
    /// </summary>
    public class VtdUvDriver : Driver
    {
        /// <summary>
        /// Used by GetVersion only when the Version1 setting is empty. If the setting is present
        /// but not numeric, int.TryParse leaves 0, not this value.
        /// </summary>
        private const int DefaultVersion = 5;

        #region Коды архивов

        /// <summary>
        /// These codes are compared against ReqParam.Id and are also keys into
        /// EquipTypeInfo.Tables. The hourly and daily archives are requested by day and month. The
        /// monthly archive is requested by month and year.
        /// </summary>
        private const int HourArchive = 99796;
        private const int DailyArchive = 99797;
        private const int MonthlyArchive = 99798;
        /// <summary>
        /// The four codes from here to ArchiveNSForCurrentMonth repeat the values held in
        /// _additinalLogs. ArchiveNSForCurrentMonth also selects which half of a format 16 reply is
        /// read.
        /// </summary>
        private const int PowerInterruptionsArchive = 106906;
        private const int Last510NSArchive = 106907;
        private const int ArchiveNSForLastMonth = 106908;
        private const int ArchiveNSForCurrentMonth = 106909;

        #endregion Коды архивов

        #region Базовые коды устройств

        /// <summary>
        /// Базовый код ВБ-У.
        /// </summary>
        private const int BaseUnitNumber = 128;
        /// <summary>
        /// Базовый код ВК.
        /// </summary>
        private const int BaseChannelNumber = 0;

        #endregion Базовые коды устройств

        /// <summary>
        /// GetFieldsName checks membership in this array to build a flat header (every field except
        /// "Time") instead of the filtered archive header.
        /// </summary>
        private readonly int[] _additinalLogs = new[] { 106906, 106907, 106908, 106909 };

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="equipTypeInfo">Тип прибора.</param>
        public VtdUvDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Vtd)
        {
        }

        /// <inheritdoc/>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // The read and write builders leave byte 0 as a 0x00 placeholder. When the protocol
            // reserves leading bytes, the bus address bytes are copied over the start of the
            // frame.
            if (Protocol.StuffRequest.Before > 0)
            {
                var address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(address, 0, data.RequestData, 0, address.Length);
            }
            if (Protocol.StuffRequest.After > 0)
            {
                // The checksum covers every byte except the last After bytes, and its result is
                // copied into the frame's tail. For example, with a 10-byte frame and After = 2,
                // bytes 0..7 are summed and the result fills bytes 8..9.
                var result = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                Array.Copy(result, 0, data.RequestData, data.RequestData.Length - result.Length, result.Length);
            }
        }

        /// <inheritdoc/>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // Only Write tasks go to the write builder. Every other request type is built as a
            // read.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                OnProcessRequestWriteInternal(data);
            }
            else
            {
                OnProcessRequestReadInternal(data);
            }
        }

        private void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // Default read frame layout: byte 0 is the address placeholder, byte 1 the function
            // number, byte 2 the channel code, byte 3 the read code, byte 4 = 1, and bytes 5..7
            // zero. Two checksum placeholders are appended at the end, giving 10 bytes. The format
            // branches below overwrite bytes 2..6.
            var requestData = new List<byte>();

            requestData.Add(0x00);
            requestData.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            requestData.Add((byte)data.EquipTask.ReqParam.ChannelCode);
            requestData.Add((byte)data.EquipTask.ReqParam.ReadCode);
            requestData.Add(0x01);
            requestData.Add(0x00);
            requestData.Add(0x00);
            requestData.Add(0x00);

            // Format 1 keeps the default layout apart from byte 4.
            if (data.EquipTask.ReqParam.Format == 1)
                requestData[4] = (byte)0x02;
            if (data.EquipTask.ReqParam.Format == 10)
            {
                // The device version comes from the equipment settings. ReqParam.Property holds
                // the lowest version that supports the parameter. When the version is too low, the
                // method returns before RequestData is set.
                if (GetVersion(data.EquipTask.Equip.EquipDef.Settings) < data.EquipTask.ReqParam.Property)
                { data.Error = ErrorEnum.ParameterNotSupported; return; }
                // For format 10 the read code moves into the channel slot, and bytes 3 and 4 are
                // cleared.
                requestData[2] = (byte)data.EquipTask.ReqParam.ReadCode;
                requestData[3] = 0x00;
                requestData[4] = 0x00;
            }
            if (data.EquipTask.ReqParam.Format == 11)
            {
                // Stage 0 builds a fresh queue of the archive's installed, version-allowed fields
                // and stores it in Tag for stage 1 and the response handler. The frame itself asks
                // for the current date.
                if (data.EquipTask.Stage == 0)
                {
                    data.EquipTask.Tag = new VdtUvArchiveInfo { Queue = GetQueueRequestParameters(data) };

                    requestData[2] = 0x81;
                    requestData[3] = 0x05;

                    // Local time of this machine. The day, month and year bytes come from it.
                    var now = DateTime.Now;
                    if (data.EquipTask.ReqParam.Id == HourArchive || data.EquipTask.ReqParam.Id == DailyArchive)
                    {
                        requestData[4] = (byte)now.Day;
                        requestData[5] = (byte)now.Month;
                        // Hourly and daily archives are addressed by day then month. For example,
                        // the 15th of month 3 gives bytes 15, 3, 1.
                        requestData[6] = 0x01;
                    }
                    if (data.EquipTask.ReqParam.Id == MonthlyArchive)
                    {
                        requestData[4] = (byte)now.Month;
                        // Monthly archives are addressed by month and two-digit year. Subtracting
                        // 2000 fits only years 2000..2255 into the byte cast.
                        requestData[5] = (byte)(now.Year - 2000);
                        requestData[6] = 0x01;
                    }
                }
                if (data.EquipTask.Stage == 1)
                {
                    // Stage 1 needs the queue created in stage 0. Any other Tag means the stages
                    // ran out of order.
                    if (!(data.EquipTask.Tag is VdtUvArchiveInfo archiveSettings))
                    {
                        data.Error = ErrorEnum.InternalLogicError; return;
                    }
                    // Peek leaves the item in the queue. The response handler dequeues it after
                    // reading the matching reply. Peek throws if the queue is empty.
                    var settingsQueue = archiveSettings.Queue.Peek();
                    requestData[2] = settingsQueue.ChannelNumber;
                    requestData[3] = (byte)settingsQueue.ParameterNumber;

                    // In stage 1 the date comes from the row being filled, not from the clock, so
                    // each row requests its own day or month.
                    var time = data.EquipTask.RowKey.GetTime();
                    if (data.EquipTask.ReqParam.Id == HourArchive || data.EquipTask.ReqParam.Id == DailyArchive)
                    {
                        requestData[4] = (byte)time.Day;
                        requestData[5] = (byte)time.Month;
                        requestData[6] = 0x01;
                    }
                    if (data.EquipTask.ReqParam.Id == MonthlyArchive)
                    {
                        requestData[4] = (byte)time.Month;
                        requestData[5] = (byte)(time.Year - 2000);
                        requestData[6] = 0x01;
                    }
                }
            }
            // Format 13 uses the same layout as format 10 but has no version check.
            if (data.EquipTask.ReqParam.Format == 13)
            {
                requestData[2] = (byte)data.EquipTask.ReqParam.ReadCode;
                requestData[3] = 0x00;
                requestData[4] = 0x00;
            }
            if (data.EquipTask.ReqParam.Format == 14 || data.EquipTask.ReqParam.Format == 15)
            {
                // Stage 0 requests index 0. Stage 1 requests the block whose index is carried in
                // RowKey, and the response handler also uses that index to number rows.
                if (data.EquipTask.Stage == 0)
                    requestData[2] = 0x00;
                if (data.EquipTask.Stage == 1)
                    requestData[2] = (byte)data.EquipTask.RowKey.GetIndex();

                requestData[3] = 0x00;
                requestData[4] = 0x00;
            }
            if (data.EquipTask.ReqParam.Format == 16)
            {
                // Stage 0 stores a pair in Tag: a queue of unit and channel codes still to ask
                // for, and a list that collects the counters per event code across all replies.
                if (data.EquipTask.Stage == 0)
                {
                    // создаем кэш для хранения полученных значений НС архива
                    var tag = new Tuple<Queue<int>, List<EquipTypeInfo_VTD_UV.NSArchiveItem>>(GetChannelsForNSArchives(data), new List<EquipTypeInfo_VTD_UV.NSArchiveItem>());
                    data.EquipTask.Tag = tag;

                    requestData[2] = 0x81;
                    requestData[3] = 0x05;
                    var now = DateTime.Now;
                    requestData[4] = (byte)now.Day;
                    requestData[5] = (byte)now.Month;
                    requestData[6] = 0x01;
                }
                if (data.EquipTask.Stage == 1)
                {
                    if (!(data.EquipTask.Tag is Tuple<Queue<int>, List<EquipTypeInfo_VTD_UV.NSArchiveItem>> tag))
                    { data.Error = ErrorEnum.InternalLogicError; return; }

                    // Each stage 1 request asks for the code at the head of the queue. The queue
                    // only advances after its reply is parsed.
                    requestData[2] = (byte)tag.Item1.Peek();
                    requestData[3] = 0x00;
                    requestData[4] = 0x00;
                    requestData[5] = 0x00;
                    requestData[6] = 0x00;
                }
            }

            // Checksum placeholders, overwritten later by OnCompleteRequestData.
            requestData.Add(0x00);
            requestData.Add(0x00);

            data.RequestData = requestData.ToArray();
            // Early returns above leave their own error codes. Only a fully built frame reports
            // Ok.
            data.Error = ErrorEnum.Ok;
        }

        private void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // A parameter without a write code cannot be written, so no frame is built.
            if (data.EquipTask.ReqParam.WriteCode == 0)
            {
                data.Error = ErrorEnum.EmptyQuery; return;
            }

            var requestData = new List<byte>();

            // Write frame layout: address placeholder, fixed function 0x60, channel code, write
            // code, the value bytes, and two checksum placeholders. The response handler
            // recognises the write echo by the same 0x60.
            requestData.Add(0x00);
            requestData.Add(0x60);
            requestData.Add((byte)data.EquipTask.ReqParam.ChannelCode);
            requestData.Add((byte)data.EquipTask.ReqParam.WriteCode);

            // A DataType of 0 (TypeCode.Empty) means the text is parsed directly as RawDataType.
            var dataTypecode = (TypeCode)data.EquipTask.ReqParam.DataType;
            var rawDataTypeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;

            // Passing false means text that fails to parse yields null here instead of throwing.
            var converted = ConvertStrValueToDataValue(data.EquipTask.ValueWrite,
                (int)dataTypecode == 0 ? rawDataTypeCode : dataTypecode, false);
            object rawData = converted;
            // The value is converted to the device's own type only when that type is set and
            // differs from the parsed one. For example, "1.5" parsed as Double with a Single raw
            // type is sent as a float.
            if ((int)rawDataTypeCode != 0 && rawDataTypeCode != dataTypecode)
                rawData = Convert.ChangeType(converted, rawDataTypeCode);
            var bytes = VspCommonHelper.GetBytes(rawData);

            requestData.AddRange(bytes);

            requestData.Add(0x00);
            requestData.Add(0x00);

            data.RequestData = requestData.ToArray();
            data.Error = ErrorEnum.Ok;
        }

        /// <inheritdoc/>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Each branch below appends or assigns cells to strResult, each written as a leading
            // tab and a trailing form feed.
            var strResult = string.Empty;
            var clearedData = GetClearedData(data.ResponseData);
            // Byte 1 of the raw reply is the echoed function code. An exception reply carries the
            // requested function plus BaseUnitNumber.
            var code = data.ResponseData[1];

            // Exception
            if (clearedData.Length == 1)
            {
                // An exception reply has a one-byte payload and a code of function + 128 (or 0x60
                // + 128 for a write). For example, function 5 comes back as 0x85. Format 11 stage
                // 0 replies are not treated as errors, because that stage only emits the header.
                if (code - BaseUnitNumber == data.EquipTask.ReqParam.FunctionNumber || code - BaseUnitNumber == 0x60)
                {
                    if (data.EquipTask.ReqParam.Format != 11 || data.EquipTask.Stage >= 1)
                    {
                        // общая ошибка
                        if (clearedData[0] == 0x01)
                        {
                            data.Error = ErrorEnum.NotSupportedHighDetalizationArchive; return;
                        }
                        if (clearedData[0] == 0x02)
                        {
                            // Архив неполный, returnRow можно дополнить "Нет данных".
                            if (data.EquipTask.ReqParam.Format == 11)
                            {
                                // For format 11, code 2 still produces a row: the queue is rebuilt
                                // for the next row, and the row gets its time plus a single "no
                                // data" cell.
                                data.EquipTask.Tag = new VdtUvArchiveInfo { Queue = GetQueueRequestParameters(data) };
                                data.TableKey = data.EquipTask.RowKey;
                                strResult += "\t" + data.EquipTask.RowKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";
                                strResult += "\tНет данных\f";
                                data.Value = strResult; data.Error = ErrorEnum.Ok; return;
                            }
                            else
                            {
                                data.Error = ErrorEnum.EmptyArchiveReceived; return;
                            }
                        }
                        // Codes 3 and 4 map to fixed errors. Any other one-byte code falls through
                        // and is parsed by the format branches.
                        if (clearedData[0] == 0x03) { data.Error = ErrorEnum.InteractionError; return; }
                        if (clearedData[0] == 0x04) { data.Error = ErrorEnum.EmptyArchiveReceived; return; }
                    }
                }
            }

            // Запись конфигурации
            if (data.ResponseData[1] == 0x60 && data.ResponseData.Length == 11)
            {
                var rawData = new byte[4];
                Array.Copy(data.ResponseData, 5, rawData, 0, 4);
                var deviceValue = VspCommonHelper.GetRawDataValue(rawData, 0, TypeCode.Single);

                var measure = GetMeasureUnitInfo(data);
                // This echo needs a measure unit. Without one, the reply is rejected.
                if (measure == null) { data.Error = ErrorEnum.BadRequestResponse; return; }

                var value = ConvertDataValueToStrValue(deviceValue, true);

                strResult = string.Format("\t{0}\t{1}\f", value, measure.Name);

                data.TableKey = data.EquipTask.RowKey;
                data.Value = strResult; data.Error = ErrorEnum.Ok; return;
            }

            #region Параметры всех форматов

            // текущие параметры
            if (data.EquipTask.ReqParam.Format == 0)
            {
                // Format 0 reuses AlgorithmCode as the byte offset and RawDataSize as the length.
                // One byte is read when the size is 0 or 1.
                byte[] analyzeData;
                if (data.EquipTask.ReqParam.RawDataSize > 1)
                {
                    analyzeData = new byte[data.EquipTask.ReqParam.RawDataSize];
                    Array.Copy(clearedData, data.EquipTask.ReqParam.AlgorithmCode, analyzeData, 0, analyzeData.Length);
                }
                else
                {
                    analyzeData = new[] { clearedData[data.EquipTask.ReqParam.AlgorithmCode] };
                }
                IEnumerable<byte> nameBytes = analyzeData;
                // The HexString text of the selected bytes is passed through GetEquipName, so
                // known codes become model names and others appear as raw text.
                strResult += string.Format("\t{0}\f", GetEquipName(HexString.FromBytes(ref nameBytes)));
            }
            if (data.EquipTask.ReqParam.Format == 1)
            {
                // Byte order of the clock value: 0 day, 1 month, 2 year minus 2000, 4 seconds, 5
                // minutes, 6 hours. Byte 3 is not read. Out-of-range bytes make the DateTime
                // constructor throw.
                var value = new DateTime(2000 + clearedData[2], clearedData[1], clearedData[0], clearedData[6], clearedData[5], clearedData[4]);
                strResult += "\t" + value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 3)
            {
                var measure = GetMeasureUnitInfo(data);
                // An all-zero payload is shown as DateTime.MinValue instead of failing on month 0.
                if (clearedData.All(x => x == 0x00))
                {
                    strResult = string.Format("\t{0}\t{1}\f", DateTime.MinValue.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), measure.Name);
                }
                else
                {
                    // The year is taken from the local clock. AlgorithmCode is added to both the
                    // month and the day. For example, bytes 0, 2 with a code of 1 give day 1 of
                    // month 3.
                    var value = new DateTime(DateTime.Now.Year, clearedData[1] + data.EquipTask.ReqParam.AlgorithmCode, clearedData[0] + data.EquipTask.ReqParam.AlgorithmCode);
                    strResult = string.Format("\t{0}\t{1}\f", value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), measure.Name);
                }
            }
            if (data.EquipTask.ReqParam.Format == 4)
            {
                var sb = new StringBuilder();
                // Each byte is converted on its own and the texts are concatenated.
                foreach (var @byte in clearedData)
                {
                    IEnumerable<byte> byteBuffer = new[] { @byte };
                    sb.Append(HexString.FromBytes(ref byteBuffer));
                }
                strResult = "\t" + sb + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 5)
            {
                // Only the first payload byte is used. The result is the list of its set bit
                // positions.
                strResult = "\t" + GetBitSetupResult(new[] { clearedData[0] }) + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 6)
            {
                strResult = "\t" + clearedData[0] + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 7)
            {
                var sb = new StringBuilder();
                var sbFormatString = new StringBuilder();
                // The payload is reversed before it becomes a bit string, and the bit string is
                // reversed again. Together these set the bit order that the 3-bit fields below are
                // read from.
                Array.Reverse(clearedData);
                foreach (var bit in VspCommonHelper.GetBitArray(clearedData).Cast<bool>().ToList())
                    sbFormatString.Append(bit ? 1 : 0);

                var charFstrstring = sbFormatString.ToString().ToCharArray();
                Array.Reverse(charFstrstring);
                var formatString = new string(charFstrstring);

                // Ten 3-bit fields are read at bit offsets 0, 3, …, 27, and each value is appended
                // as one digit of the result.
                for (var i = 0; i < 10; i++)
                {
                    int val;
                    VspCommonHelper.TryParseBits(formatString, i * 3, 3, out val);
                    sb.Append(val);
                }
                strResult = "\t" + sb + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 8)
            {
                // An all-zero date is shown as "no data" instead of failing on day 0.
                if (clearedData.All(x => x == 0x00))
                {
                    strResult += "\tНет данных\f";
                }
                else
                {
                    // Bytes 0, 1 and 2 hold the day, month and year minus 2000.
                    var value = new DateTime(2000 + clearedData[2], clearedData[1], clearedData[0]);
                    strResult += "\t" + value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + "\f";
                }
            }
            if (data.EquipTask.ReqParam.Format == 9)
            {
                // Bytes 2, 1 and 0 hold hours, minutes and seconds. For example, bytes 5, 4, 3
                // print as 03:04:05.
                var value = new TimeSpan(clearedData[2], clearedData[1], clearedData[0]);
                strResult += "\t" + value + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 10)
            {
                // Byte 6 holds the channel count, followed by one 4-byte value per channel from
                // offset 7. ChannelNumber is 1-based. For example, with a count of 3 and channel
                // 2, payload bytes 11..14 are read.
                var channelsCount = clearedData.Length > 6 ? clearedData[6] : (byte)0;
                if (channelsCount < data.EquipTask.ReqParam.ChannelNumber || clearedData.Length == 1)
                { data.Error = ErrorEnum.RequestedChannelNumberEqualZero; return; }
                // Checks that the payload actually holds all the values the count announces before
                // they are copied.
                if (clearedData.Length < 7 + channelsCount * 4)
                { data.Error = ErrorEnum.BadRequestResponse; return; }

                var variablesArray = new byte[channelsCount * 4];
                var variableArray = new byte[4];
                Array.Copy(clearedData, 7, variablesArray, 0, variablesArray.Length);
                Array.Copy(variablesArray, (data.EquipTask.ReqParam.ChannelNumber - 1) * 4, variableArray, 0, variableArray.Length);
                object value = null;
                // AlgorithmCode 2 shows the value as a list of set bits. Any other code decodes it
                // as DataType.
                if (data.EquipTask.ReqParam.AlgorithmCode == 2)
                {
                    value = GetBitSetupResult(variableArray);
                }
                else
                {
                    var dataTypeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                    value = VspCommonHelper.GetRawDataValue(variableArray, 0, dataTypeCode);
                }
                strResult += "\t" + value + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 12)
            {
                // The first payload byte becomes text, and ParamNumber picks a single character of
                // it.
                IEnumerable<byte> byteBuffer = new byte[] { clearedData[0] };
                var val = HexString.FromBytes(ref byteBuffer);
                strResult = "\t" + val[data.EquipTask.ReqParam.ParamNumber] + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 13)
            {
                if (clearedData.Length < 8)
                { data.Error = ErrorEnum.BadRequestResponse; return; }
                // Byte 6 counts the first group of 2-byte words and byte 7 the second. Both groups
                // follow from offset 8, first group first.
                var blockCount = clearedData[6];
                var remainingCount = clearedData[7];
                if (clearedData.Length < 8 + (blockCount + remainingCount) * 2)
                { data.Error = ErrorEnum.BadRequestResponse; return; }
                var blockBytes = new byte[blockCount * 2];
                var remainingBytes = new byte[remainingCount * 2];
                var rawDataBytes = new byte[blockBytes.Length + remainingBytes.Length];
                var dataValue = new byte[2];

                Array.Copy(clearedData, 8, rawDataBytes, 0, rawDataBytes.Length);
                Array.Copy(rawDataBytes, 0, blockBytes, 0, blockBytes.Length);
                Array.Copy(rawDataBytes, blockBytes.Length, remainingBytes, 0, remainingBytes.Length);

                // ChannelCode 0 reads from the second group and 1 from the first, using a 1-based
                // ChannelNumber. For example, with counts 2 and 3, ChannelCode 0 and ChannelNumber
                // 2, payload bytes 14..15 are read. Any other ChannelCode leaves both bytes zero,
                // giving an empty bit list.
                if (data.EquipTask.ReqParam.ChannelCode == 0)
                    Array.Copy(remainingBytes, (data.EquipTask.ReqParam.ChannelNumber - 1) * 2, dataValue, 0, dataValue.Length);
                if (data.EquipTask.ReqParam.ChannelCode == 1)
                    Array.Copy(blockBytes, (data.EquipTask.ReqParam.ChannelNumber - 1) * 2, dataValue, 0, dataValue.Length);

                strResult += "\t" + GetBitSetupResult(dataValue) + "\f";
            }
            if (data.EquipTask.ReqParam.Format == 14)
            {
                if (data.EquipTask.Stage == 0)
                {
                    // Stage 0 only returns the header and moves to stage 1. The stage 0 reply
                    // content is not parsed.
                    strResult = GetFieldsName(data);
                    data.EquipTask.Stage++;
                    data.Value = strResult; data.Error = ErrorEnum.Ok; return;
                }
                if (data.EquipTask.Stage == 1)
                {
                    var archive = GetClearedData(data.ResponseData);
                    // Records are 12 bytes, and trailing bytes that do not fill a whole record are
                    // ignored.
                    var rowCount = archive.Length / 12;

                    var temp = new byte[12];
                    for (var i = 0; i < rowCount; i++)
                    {
                        Array.Copy(archive, i * 12, temp, 0, 12);

                        // Each record holds two timestamps of 6 bytes each, in the order seconds,
                        // minutes, hours, day, month, year minus 2000.
                        var dt1 = new DateTime(temp[5] + 2000, temp[4], temp[3], temp[2], temp[1], temp[0]);
                        var dt2 = new DateTime(temp[11] + 2000, temp[10], temp[9], temp[8], temp[7], temp[6]);

                        // Rows are numbered across blocks from the 1-based block index. For
                        // example, block 2 with 5 records per reply gives numbers 5..9.
                        strResult += string.Format("\t{0}\f", (data.EquipTask.RowKey.GetIndex() - 1) * rowCount + i);
                        strResult += "\t" + dt1.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";
                        strResult += "\t" + dt2.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";

                        // Each record becomes its own row in EquipTask.Rows. strResult is then
                        // cleared, so the common ending at the bottom reports an empty value.
                        var nextRow = new Row(data.EquipTask.RowKey)
                        {
                            Result = ErrorEnum.Ok,
                            Value = strResult
                        };
                        data.EquipTask.Rows.Add(nextRow);
                        data.EquipTask.RowComplete = true;
                        strResult = string.Empty;
                    }
                }
            }
            if (data.EquipTask.ReqParam.Format == 15)
            {
                if (data.EquipTask.Stage == 0)
                {
                    strResult = GetFieldsName(data);
                    data.EquipTask.Stage++;
                    data.Value = strResult; data.Error = ErrorEnum.Ok; return;
                }
                if (data.EquipTask.Stage == 1)
                {
                    var archive = GetClearedData(data.ResponseData);
                    // Records are 14 bytes: two single-byte values, then two 6-byte timestamps at
                    // offsets 2 and 8 in the same field order as format 14.
                    var rowCount = archive.Length / 14;

                    var temp = new byte[14];
                    for (var i = 0; i < rowCount; i++)
                    {
                        Array.Copy(archive, i * 14, temp, 0, 14);

                        var dt1 = new DateTime(temp[7] + 2000, temp[6], temp[5], temp[4], temp[3], temp[2]);
                        var dt2 = new DateTime(temp[13] + 2000, temp[12], temp[11], temp[10], temp[9], temp[8]);

                        strResult += string.Format("\t{0}\f", (data.EquipTask.RowKey.GetIndex() - 1) * rowCount + i);
                        strResult += "\t" + temp[0] + "\f";
                        strResult += "\t" + temp[1] + "\f";
                        strResult += "\t" + dt1.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";
                        strResult += "\t" + dt2.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";

                        var nextRow = new Row(data.EquipTask.RowKey)
                        {
                            Result = ErrorEnum.Ok,
                            Value = strResult
                        };
                        data.EquipTask.Rows.Add(nextRow);
                        data.EquipTask.RowComplete = true;
                        strResult = string.Empty;
                    }
                }
            }
            if (data.EquipTask.ReqParam.Format == 16)
            {
                if (data.EquipTask.Stage == 0)
                {
                    // The header is built with the same unit and channel filter as the stage 0
                    // code queue, so cell order matches the column order.
                    strResult = GetFieldsForNSArchives(data);
                    data.EquipTask.Stage++;
                    data.Value = strResult; data.Error = ErrorEnum.Ok; return;
                }
                if (data.EquipTask.Stage == 1)
                {
                    var tag = (Tuple<Queue<int>, List<EquipTypeInfo_VTD_UV.NSArchiveItem>>)data.EquipTask.Tag;

                    if (tag.Item1.Any())
                    {
                        // A 43-byte reply carries 32 bytes from offset 9: two halves of four
                        // 32-bit counters. The current-month archive reads the second half and the
                        // others read the first. Counters are decoded in this machine's byte
                        // order.
                        if (data.ResponseData.Length == 43)
                        {
                            var bytesForCode = new byte[32];
                            var bytesForDevice = new byte[16];

                            Array.Copy(data.ResponseData, 9, bytesForCode, 0, 32);
                            Array.Copy(bytesForCode, data.EquipTask.ReqParam.Id == ArchiveNSForCurrentMonth ? 16 : 0, bytesForDevice, 0, 16);

                            for (var i = 0; i < 4; i++)
                            {
                                // Finds the entry for event code i + 1, or creates one. A new
                                // entry is added to the list only once, through the Contains check
                                // below.
                                var nsArchiveItem = tag.Item2.All(x => x.NSCode != i + 1) ?
                                    new EquipTypeInfo_VTD_UV.NSArchiveItem { NSCode = i + 1 } :
                                    tag.Item2.FirstOrDefault(x => x.NSCode == i + 1);
                                // Counters are keyed by the queued code with bit 7 cleared. For
                                // example, 130 is stored as 2, tagged as a unit.
                                nsArchiveItem.Data.Add(new Tuple<int, EquipTypeInfo_VTD_UV.ElementType, uint>
                                    (0x7F & tag.Item1.Peek(), EquipTypeInfo_VTD_UV.ElementType.Unit, BitConverter.ToUInt32(bytesForDevice, i * 4)));
                                if (!tag.Item2.Contains(nsArchiveItem))
                                    tag.Item2.Add(nsArchiveItem);
                            }
                        }
                        // An 83-byte reply carries 72 bytes from offset 9: two halves of nine
                        // counters, stored for event codes 1..9 and tagged as a channel.
                        if (data.ResponseData.Length == 83)
                        {
                            var bytesForCode = new byte[72];
                            var bytesForDevice = new byte[36];

                            Array.Copy(data.ResponseData, 9, bytesForCode, 0, 72);
                            Array.Copy(bytesForCode, data.EquipTask.ReqParam.Id == ArchiveNSForCurrentMonth ? 36 : 0, bytesForDevice, 0, 36);

                            for (var i = 0; i < 9; i++)
                            {
                                var nsArchiveItem = tag.Item2.All(x => x.NSCode != i + 1) ?
                                    new EquipTypeInfo_VTD_UV.NSArchiveItem { NSCode = i + 1 } :
                                    tag.Item2.FirstOrDefault(x => x.NSCode == i + 1);
                                nsArchiveItem.Data.Add(new Tuple<int, EquipTypeInfo_VTD_UV.ElementType, uint>
                                    (0x7F & tag.Item1.Peek(), EquipTypeInfo_VTD_UV.ElementType.Channel, BitConverter.ToUInt32(bytesForDevice, i * 4)));
                                if (!tag.Item2.Contains(nsArchiveItem))
                                    tag.Item2.Add(nsArchiveItem);
                            }
                        }

                        // The head code is removed only after its reply has been parsed. While
                        // codes remain, a new request for the next one is built and this reply
                        // adds no row.
                        tag.Item1.Dequeue();

                        if (tag.Item1.Any())
                        {
                            OnProcessRequest(data); return;
                        }

                        // After the last reply, the code list is rebuilt from the settings in
                        // header order, and one row is emitted per collected event code.
                        var channelsForNSArchive = GetChannelsForNSArchives(data);
                        foreach (var nsArchiveItem in tag.Item2)
                        {
                            strResult += "\t" + nsArchiveItem.NSCode + "\f";
                            foreach (var ch in channelsForNSArchive)
                            {
                                // Codes above 128 are units and the rest are channels, matching
                                // the tags set when counters were stored. A unit without a counter
                                // still gets an empty cell, while a channel without one gets no
                                // cell.
                                if (ch > BaseUnitNumber)
                                {
                                    var messageItem = nsArchiveItem.Data.FirstOrDefault(x => x.Item1 == (0x7F & ch) && x.Item2 == EquipTypeInfo_VTD_UV.ElementType.Unit);
                                    if (messageItem != null)
                                    {
                                        strResult += "\t" + messageItem.Item3 + "\f";
                                    }
                                    else
                                    {
                                        strResult += "\t" + string.Empty + "\f";
                                    }
                                }
                                else
                                {
                                    var messageItem = nsArchiveItem.Data.FirstOrDefault(x => x.Item1 == (0x7F & ch) && x.Item2 == EquipTypeInfo_VTD_UV.ElementType.Channel);
                                    if (messageItem != null)
                                    {
                                        strResult += "\t" + messageItem.Item3 + "\f";
                                    }
                                }
                            }
                            var nextRow = new Row(data.EquipTask.RowKey)
                            {
                                Result = ErrorEnum.Ok,
                                Value = strResult
                            };
                            data.EquipTask.Rows.Add(nextRow);
                            data.EquipTask.RowComplete = true;
                            strResult = string.Empty;
                        }
                    }
                }
            }
            if (data.EquipTask.ReqParam.Format == 11)
            {
                if (data.EquipTask.Stage == 0)
                {
                    strResult = GetFieldsName(data);
                    data.EquipTask.Stage++;
                    data.Value = strResult; data.Error = ErrorEnum.Ok; return;
                }
                if (data.EquipTask.Stage == 1)
                {
                    // Stage 1 replies are parsed against the field whose request was built from
                    // the same queue head. Dequeuing here moves on to the next field.
                    var archiveInfo = (VdtUvArchiveInfo)data.EquipTask.Tag;
                    var valueCount = clearedData.Length / 4;
                    var currentParameterSettings = archiveInfo.Queue.Dequeue();

                    // The row time is written only once per row, before the first value.
                    if (string.IsNullOrEmpty(archiveInfo.Result))
                        archiveInfo.Result += string.Format("\t{0}\f", data.EquipTask.RowKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                    if (data.EquipTask.ReqParam.Id == HourArchive)
                    {
                        // The hourly archive returns one 4-byte value per hour, and the row's hour
                        // picks one. For example, hour 13 reads bytes 52..55. An hour beyond the
                        // returned values adds a "no data" marker.
                        var rowNumber = data.EquipTask.RowKey.GetTime().Hour;

                        if (rowNumber >= 0 && rowNumber < valueCount)
                        {
                            var val = VspCommonHelper.GetRawDataValue(clearedData, rowNumber * 4, currentParameterSettings.ParamType);
                            archiveInfo.Result += string.Format(CultureInfo.InvariantCulture, "\t{0}\f", val);
                        }
                        else
                        {
                            archiveInfo.Result += string.Format(CultureInfo.InvariantCulture, "\t{0}\f", "Нет данных");
                        }
                    }
                    else if (data.EquipTask.ReqParam.Id == DailyArchive && currentParameterSettings.ParameterNumber == 30)
                    {
                        // For parameter 30 of the daily archive, a byte 3 of 0x24 gives an empty
                        // cell. Otherwise bytes 2, 1 and 0 are combined as hours, minutes and
                        // seconds into a total in seconds. For example, bytes 1, 2, 3 give 3·3600
                        // + 2·60 + 1 = 10921.
                        if (clearedData[3] == 0x24)
                        {
                            archiveInfo.Result += "\t\f";
                        }
                        else
                        {
                            archiveInfo.Result += string.Format(CultureInfo.InvariantCulture, "\t{0}\f", clearedData[2] * 3600 + clearedData[1] * 60 + clearedData[0]);
                        }
                    }
                    else
                    {
                        // All other archive fields read a single value from the start of the
                        // payload, decoded as the field's type.
                        archiveInfo.Result += string.Format(CultureInfo.InvariantCulture, "\t{0}\f", VspCommonHelper.GetRawDataValue(clearedData, 0, currentParameterSettings.ParamType));
                    }

                    // While fields remain, the next request is built and the row keeps growing in
                    // Tag. The row is only output after the last field.
                    if (archiveInfo.Queue.Any())
                    {
                        OnProcessRequest(data); return;
                    }
                    // If any field lacked data, the whole row shrinks to its time and a single "no
                    // data" cell.
                    if (archiveInfo.Result.Contains("Нет данных"))
                    {
                        strResult = "\t" + data.EquipTask.RowKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\f" + "\tНет данных\f";
                    }
                    else
                    {
                        strResult = archiveInfo.Result;
                    }

                    // Stage stays 1, and the queue is rebuilt so the next row starts again from
                    // the first field with an empty result.
                    data.EquipTask.Stage = 1;
                    data.EquipTask.Tag = new VdtUvArchiveInfo { Queue = GetQueueRequestParameters(data) };
                }
            }
            // Уровни сигнала
            if (data.EquipTask.ReqParam.Format == 2)
            {
                // When RawDataType is set, the reply is decoded as that type and converted to
                // DataType if the two differ. Otherwise it is decoded as DataType directly. For
                // example, an Int16 raw value with a Single DataType is read as a short and shown
                // as a float.
                var dataTypeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                object deviceValue = null;
                if (dataTypeCode != TypeCode.Empty)
                    deviceValue = VspCommonHelper.GetRawDataValue(clearedData, 0, dataTypeCode);
                object value = deviceValue;
                var typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (deviceValue == null)
                {
                    value = VspCommonHelper.GetRawDataValue(clearedData, 0, typeCode);
                }
                else if (typeCode != Type.GetTypeCode(value.GetType()))
                {
                    value = Convert.ChangeType(value, typeCode);
                }
                var @string = ConvertDataValueToStrValue(value, true);

                var measure = GetMeasureUnitInfo(data);
                // Signal levels must come with a measure unit. Without one, the reply is rejected.
                if (measure == null) { data.Error = ErrorEnum.BadRequestResponse; return; }

                strResult = string.Format("\t{0}\t{1}\f", @string, measure.Name);
            }

            #endregion Параметры всех форматов

            // Branches that did not return earlier report their text for the task's row key. For
            // formats 14 and 15 in stage 1, and for 16 once all codes are done, that text is empty
            // because their rows were added directly.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = strResult; data.Error = ErrorEnum.Ok; return;
        }

        private string GetEquipName(string version)
        {
            // Unknown codes are returned unchanged, so the cell still shows what the device sent.
            switch (version)
            {
                case "60": return "ВТД-УВ";
                case "46": return "ВТД-В";
                case "50": return "ВТД-У";
                case "49": return "ВТД-Л";
                case "47": return "ВТД-Г";
                default: return version;
            }
        }

        /// <summary>
        /// Выполняет преобразование байтов устройства в перечень установленных битов.
        /// </summary>
        /// <param name="value">Преобразуемый срез байтов устройства.</param>
        /// <returns>Разрешенные биты.</returns>
        private string GetBitSetupResult(byte[] value)
        {
            // Lists the 1-based positions of the true entries in the order GetBitArray yields
            // them, separated by commas. No set bits gives an empty string.
            var sb = new StringBuilder();
            var bitArray = VspCommonHelper.GetBitArray(value).Cast<bool>().ToList();

            for (var i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i])
                {
                    sb.Append(i + 1);
                    sb.Append(',');
                }
            }

            // Removes the trailing comma left by the loop.
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);

            var result = sb.ToString();

            if (!string.IsNullOrEmpty(result))
                return result;
            else
                return string.Empty;
        }

        /// <summary>
        /// Производит преобразование типа <see cref="object"/> в тип <see cref="string"/>.
        /// </summary>
        /// <param name="dataValue">Значение, которое необходимо преобразовать.</param>
        /// <param name="throwOnError">Показывает необходимость вбрасывания исключений.</param>
        /// <returns>Результат преобразования. Null, если <c>throwOnError = false</c> и возникла ошибка.</returns>
        private string ConvertDataValueToStrValue(object dataValue, bool throwOnError)
        {
            // Booleans become "1" or "0", floats go through GetStringFromFloat, and everything
            // else uses ToString with the current culture. A null value throws inside the try, and
            // the exception is then handled as any other failure.
            try
            {
                string strValue;

                if (dataValue is bool)
                {
                    strValue = (bool)dataValue ? "1" : "0";
                }
                else if (dataValue is float)
                {
                    strValue = GetStringFromFloat((float)dataValue);
                }
                else
                {
                    strValue = dataValue.ToString();
                }

                return strValue;
            }
            catch (Exception ex)
            {
                // Cancellation is always rethrown, even when throwOnError is false.
                if (VspCommonHelper.IsCancelException(ex))
                    throw;
                if (throwOnError)
                    throw;
                else
                    return null;
            }
        }

        /// <summary>
        /// Производит преобразование типа <see cref="string"/> в тип <see cref="object"/>.
        /// </summary>
        /// <param name="strValue">Значение, которое необходимо преобразовать.</param>
        /// <param name="typeCode">Код типа данных будущего объекта.</param>
        /// <param name="throwOnError">Показывает необходимость вбрасывания исключений.</param>
        /// <returns>Результат преобразования. Null, если <c>throwOnError = false</c> и возникла ошибка.</returns>
        private object ConvertStrValueToDataValue(string strValue, TypeCode typeCode, bool throwOnError)
        {
            try
            {
                object dataValue;

                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        // Accepts "1", "0", "true" or "false" in any case. Any other text throws
                        // and is handled by the catch.
                        if (strValue == "1" || strValue.ToLowerInvariant() == "true")
                        {
                            dataValue = true;
                        }
                        else if (strValue == "0" || strValue.ToLowerInvariant() == "false")
                        {
                            dataValue = false;
                        }
                        else
                        {
                            throw new InvalidCastException();
                        }
                        break;
                    case TypeCode.DateTime:
                        // Date text must match the same day-first pattern used when printing dates
                        // in this driver.
                        dataValue = DateTime.ParseExact(strValue, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                        break;
                    default:
                        // Other types use Convert.ChangeType, which parses with the current
                        // culture.
                        dataValue = Convert.ChangeType(strValue, typeCode);
                        break;
                }

                return dataValue;
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex))
                    throw;
                if (throwOnError)
                    throw;
                else
                    return default;
            }
        }

        /// <summary>
        /// Выполняет преобразование типа <see cref="float"/> в тип <see cref="string"/>.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        protected string GetStringFromFloat(float val)
        {
            // NaN and infinity become an empty cell. Other values use the round-trip "R" format
            // with invariant culture, so a decimal point is always used.
            if (!float.IsNaN(val) && !float.IsInfinity(val))
            {
                return val.ToString("R", CultureInfo.InvariantCulture);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Создает заголовок для НС архива.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string GetFieldsForNSArchives(ProcessResponseData data)
        {
            var result = new StringBuilder();

            // Units and channels are filtered separately, because the Bag tuple's first item marks
            // a field as a unit (0) or a channel (1).
            var workingUnits = GetWorkingUnits(data.EquipTask.Equip.EquipDef.Settings);
            var workingChannels = GetWorkingChannels(data.EquipTask.Equip.EquipDef.Settings);

            foreach (var field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields)
            {
                if (field.DataTypeRealDevice == null) continue;
                var info = field.DataTypeRealDevice.Bag as Tuple<int, int, int>;
                // Fields whose Bag is not such a tuple are never filtered, so they always appear
                // in the header.
                if (info != null)
                {
                    if (info.Item1 == 0 && !workingUnits.Contains(info.Item3)) continue;
                    if (info.Item1 == 1 && !workingChannels.Contains(info.Item3)) continue;
                }
                result.Append("\t");
                result.Append(field.Name);
                result.Append("\f");
            }
            return result.ToString();
        }

        /// <summary>
        /// Создает список установленных ВБ и ВК приборов.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Queue<int> GetChannelsForNSArchives(ProcessRequestData data)
        {
            // Queues the second item of each field's tuple, using the same filters as
            // GetFieldsForNSArchives, so requests and rows follow the header's column order.
            // Fields without a tuple are left out.
            var result = new Queue<int>();

            var workingUnits = GetWorkingUnits(data.EquipTask.Equip.EquipDef.Settings);
            var workingChannels = GetWorkingChannels(data.EquipTask.Equip.EquipDef.Settings);

            foreach (var field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields)
            {
                if (field.DataTypeRealDevice == null) continue;
                var info = field.DataTypeRealDevice.Bag as Tuple<int, int, int>;
                if (info == null) continue;
                if (info.Item1 == 0 && !workingUnits.Contains(info.Item3)) continue;
                if (info.Item1 == 1 && !workingChannels.Contains(info.Item3)) continue;
                result.Enqueue(info.Item2);
            }
            return result;
        }

        /// <summary>
        /// Создает заголовок для архива.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string GetFieldsName(ProcessResponseData data)
        {
            var result = new StringBuilder();

            // The four extra logs use a flat header: every table field except "Time", with no
            // version or installation filter.
            if (_additinalLogs.Contains(data.EquipTask.ReqParam.Id))
            {
                foreach (var field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields)
                {
                    if (field.Name == "Time") continue;
                    result.Append("\t");
                    result.Append(field.Name);
                    result.Append("\f");
                }
                return result.ToString();
            }

            result.Append("\tTime");
            result.Append("\f");
            var version = GetVersion(data.EquipTask.Equip.EquipDef.Settings);
            var workingUnits = GetWorkingUnits(data.EquipTask.Equip.EquipDef.Settings);
            var workingChannels = GetWorkingChannels(data.EquipTask.Equip.EquipDef.Settings);

            // Only fields with StoreNatural and a FieldSettings Bag are candidates. The filter is
            // the same as in GetQueueRequestParameters, so each header column lines up with one
            // queued request.
            foreach (var field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null))
            {
                if (field.DataTypeRealDevice == null) continue;
                if (!(field.DataTypeRealDevice.Bag is EquipTypeInfo_VTD_UV.FieldSettings info)) continue;
                // ChannelNumber 0 means the field belongs to no channel. Values above 128 are
                // units numbered from 128 (131 is unit 3). Values up to 128 are channels.
                if (info.ChannelNumber != 0)
                {
                    if (info.ChannelNumber > BaseUnitNumber && !workingUnits.Contains(info.ChannelNumber - BaseUnitNumber))
                        continue;
                    if (info.ChannelNumber <= BaseUnitNumber && !workingChannels.Contains(info.ChannelNumber))
                        continue;
                }
                if (info.VersionsMap != null)
                {
                    // A version map without an entry for this archive excludes the field.
                    // Otherwise the device version must reach the mapped minimum.
                    if (!info.VersionsMap.ContainsKey(data.EquipTask.ReqParam.Id)) continue;
                    if (version < info.VersionsMap[data.EquipTask.ReqParam.Id]) continue;
                    result.Append("\t");
                    result.Append(field.Name);
                    result.Append("\f");
                }
                else
                {
                    result.Append("\t");
                    result.Append(field.Name);
                    result.Append("\f");
                }
            }

            return result.ToString();
        }

        /// <inheritdoc/>
        internal override byte[] GetClearedData(byte[] rawBytes)
        {
            // Replies of up to five bytes yield an empty payload.
            if (rawBytes.Length <= 5) return Enumerable.Empty<byte>().ToArray();
            // Byte 2 declares the payload length, and the payload starts at offset 3. The length
            // is capped by the bytes actually received. For example, with 10 bytes and a declared
            // 20, bytes 3..9 are returned.
            var realDataLength = Math.Min(rawBytes[2], rawBytes.Length - 3);
            var realData = new byte[realDataLength];
            Array.Copy(rawBytes, 3, realData, 0, realDataLength);

            return realData;
        }

        /// <summary>
        /// Получает версию ВТД-УВ.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private int GetVersion(EquipSettingsInfo settings)
        {
            var result = DefaultVersion;

            // An empty Version1 keeps DefaultVersion.
            if (!string.IsNullOrEmpty(settings["Version1"]))
                int.TryParse(settings["Version1"], out result);

            return result;
        }

        /// <summary>
        /// Получить установленные каналы.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private int[] GetWorkingChannels(EquipSettingsInfo settings)
        {
            // Reads the five settings UnitCode3 to UnitCode7. The sixth array slot stays null and
            // is skipped.
            var unitsCodes = new string[6];
            var result = new List<int>();
            var unitCodeParam = 3;

            for (var i = 0; i < 5; i++)
            {
                unitsCodes[i] = settings["UnitCode" + unitCodeParam];
                unitCodeParam++;
            }
            foreach (var currentUnitCode in unitsCodes)
            {
                if (!string.IsNullOrEmpty(currentUnitCode))
                {
                    for (var i = 0; i < currentUnitCode.Length; i++)
                    {
                        // Each setting is read position by position: any character other than '0'
                        // at position i marks channel i + 1. The lists are merged without
                        // duplicates in first-seen order. For example, "0110" gives channels 2 and
                        // 3.
                        if (currentUnitCode[i] != '0' && result.All(x => x != i + 1))
                            result.Add(i + 1);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Получить установленные универсальные блоки.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private int[] GetWorkingUnits(EquipSettingsInfo settings)
        {
            // UnitCode2 holds a comma-separated list of unit numbers. A non-numeric item, such as
            // an empty one after a trailing comma, makes int.Parse throw.
            var res = settings["UnitCode2"];
            if (!string.IsNullOrEmpty(res))
                return res.Split(',').Select(int.Parse).ToArray();
            return Enumerable.Empty<int>().ToArray();
        }

        /// <summary>
        /// Генерирует очередь для запроса архива.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Queue<EquipTypeInfo_VTD_UV.FieldSettings> GetQueueRequestParameters(ProcessRequestData data)
        {
            // Builds the per-row request order. It uses the same field filter as GetFieldsName's
            // archive branch, so each queued field fills the matching header column.
            var version = GetVersion(data.EquipTask.Equip.EquipDef.Settings);
            var workingUnits = GetWorkingUnits(data.EquipTask.Equip.EquipDef.Settings);
            var workingChannels = GetWorkingChannels(data.EquipTask.Equip.EquipDef.Settings);
            var queue = new Queue<EquipTypeInfo_VTD_UV.FieldSettings>();

            foreach (var field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null))
            {
                if (field.DataTypeRealDevice == null) continue;
                if (!(field.DataTypeRealDevice.Bag is EquipTypeInfo_VTD_UV.FieldSettings info)) continue;
                if (info.ChannelNumber != 0)
                {
                    if (info.ChannelNumber > BaseUnitNumber && !workingUnits.Contains(info.ChannelNumber - BaseUnitNumber))
                        continue;
                    if (info.ChannelNumber <= BaseUnitNumber && !workingChannels.Contains(info.ChannelNumber))
                        continue;
                }
                if (info.VersionsMap != null)
                {
                    if (!info.VersionsMap.ContainsKey(data.EquipTask.ReqParam.Id)) continue;
                    if (version < info.VersionsMap[data.EquipTask.ReqParam.Id]) continue;
                    queue.Enqueue(info);
                }
                else
                {
                    queue.Enqueue(info);
                }
            }
            return queue;
        }

        /// <inheritdoc/>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            // Only measure unit code 36 on table 99680 is resolved here, chosen by the UnitCode1
            // setting. All other cases return null, which the write echo and format 2 treat as
            // BadRequestResponse.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36 && data.EquipTask.ReqParam.Id == 99680/*Config*/)
            {
                switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                {
                    case "0":
                        return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Volt];
                    case "1":
                        return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.None];
                    default:
                        return null;
                }
            }

            return null;
        }
    }
}
