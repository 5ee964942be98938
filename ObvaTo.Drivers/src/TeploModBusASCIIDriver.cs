/*
 * Builds read requests for ModBus ASCII heat calculators, wraps them into ASCII frames, and turns
 * the replies into parameter strings or archive rows. OnProcessRequest builds a binary request.
 * OnCompleteRequestData writes the bus address and checksum into it and wraps it into an ASCII
 * frame. OnProcessResponse unwraps the reply and passes it either to the base handler or to
 * GetParsedArchive. An archive read is a multi-step exchange whose state (pointers, record
 * lengths, stage, search index and buffers) lives in a Teplo3TagInfo kept in data.EquipTask.Tag.
 * Each response handler calls OnProcessRequest again to queue the next request. Firmware-dependent
 * lengths come from the integer "Version" setting, compared as a major version only.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

using ObvaTo.Data;
using ObvaTo.Guardant;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер для вычислителей, работающих по протоколу ModBus ASCII.
    /// </summary>
    public class TeploModBusASCIIDriver : GallezaModBusRTUDriver
    {
        /// <summary>
        /// Константа для обозначения основного архива.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;

        /// <summary>
        /// Константа для обозначения серийного номера.
        /// </summary>
        public const int FORMAT_SERIAL_NUMBER = 300;

        /// <summary>
        /// Константа для обозначения индикатора работы термоподивателя Т1-Т2.
        /// </summary>
        public const int FORMAT_THERMAL_SENSOR_MODE_T1_T2 = 301;

        /// <summary>
        /// Константа для обозначения индикатора работы термоподивателя Т3-Т4.
        /// </summary>
        public const int FORMAT_THERMAL_SENSOR_MODE_T3_T4 = 302;

        /// <summary>
        /// Константа для обозначения алгоритма работы термодатчиков 1 и 2.
        /// </summary>
        public const int FORMAT_THERMAL_SENSOR_SPECIFICATION_T1_T2 = 303;

        /// <summary>
        /// Константа для обозначения алгоритма работы термодатчиков 3 и 4.
        /// </summary>
        public const int FORMAT_THERMAL_SENSOR_SPECIFICATIONE_T3_T4 = 304;

        /// <summary>
        /// Константа для обозначения индикатора летнее-зимнего времени.
        /// </summary>
        public const int FORMAT_WINTER_SUMMER_MODE = 305;

        /// <summary>
        /// Константа для обозначения индикатора единиц измерения давления.
        /// </summary>
        public const int FORMAT_PRESSURE_VALUES_MODE = 306;

        /// <summary>
        /// Константа для обозначения выходного сигнала преобразователя давления.
        /// </summary>
        public const int FORMAT_PRESSURE_SENSOR_OUTPUT_MODE_TEMPERATURE_SENSITIVITY = 307;

        /// <summary>
        /// Константа для обозначения состояния ошибки.
        /// </summary>
        public const int FORMAT_ERROR_STATUS = 308;

        /// <summary>
        /// Константа для обозначения режима работы преобразователя давления и модели устройства.
        /// </summary>
        public const int FORMAT_PRESSURE_STATUS_DEVICE_MODEL = 309;

        /// <summary>
        /// Константа для обозначения даты.
        /// </summary>
        public const int FORMAT_DAY_MONTH_YEAR = 310;

        /// <summary>
        /// Константа для обозначения времени отсутствия питания.
        /// </summary>
        public const int FORMAT_POWER_LACK_TIME = 311;

        /// <summary>
        /// Начальный адрес прибора с итоговыми значениями.
        /// </summary>
        public const int TotalsStartAddress = 0x4000;

        /// <summary>
        ///  Текущее время.
        /// </summary>
        public const int СurrentTimeAddress = 0x200;

        /// <summary>
        /// Конструктор драйвера для оборудования, работающего по протоколу ModBus ASCII.
        /// </summary>
        /// <param name="equipTypeInfo">Информация об оборудовании.</param>
        /// <param name="protocol">Протокол драйвера связи.</param>
        public TeploModBusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Returns the archive record length with which the calculation is made.
        /// </summary>
        /// <param name="data">Данные запроса.</param>
        public int GetArchiveRecordLengthForFormula(ProcessRequestData data)
        {
            // If the "Version" setting is not an integer, TryParse leaves 0, so every version
            // check below takes its oldest-firmware branch. A negative number would make the
            // Version constructor throw.
            int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int version);
            // Only the major part is set, so the comparisons below are whole-number thresholds:
            // version 15 is below 16.0, and version 16 is not.
            Version currentVersion = new Version(version, 0);

            // Parameter number 1500 is the archive that GetParsedArchive marks as hourly. Every
            // other number gets the other set of lengths. This length is the divisor that
            // GetParsedArchive applies to the EEP_HOU/EEP_DAY pointers to find the youngest record
            // index.
            if (data.EquipTask.ReqParam.ParamNumber == 1500)
            {
                // Only kSpA firmware from 16 upward changes the divisor. Every other type, and
                // every kSpA below 16, uses 55 for hourly and 52 otherwise.
                if (EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    if (currentVersion < new Version(16, 0))
                    {
                        return 55;
                    }
                    else
                    {
                        return 56;
                    }
                }
                else
                {
                    // Non-kSpA hourly: for example, EEP_HOU = 550 gives 550 / 55 - 1 = 9 as the
                    // youngest index.
                    return 55;
                }
            }
            else
            {
                if (EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    if (currentVersion < new Version(16, 0))
                    {
                        // kSpA below version 16, non-hourly: same 52 as other device types.
                        return 52;
                    }
                    else
                    {
                        // kSpA 16 and later: the divisor is 54 even though
                        // GetMainArchiveRecordLength may read a different number of bytes for the
                        // same record.
                        return 54;
                    }
                }
                else
                {
                    return 52;
                }
            }
        }

        /// <summary>
        /// Returns the main archive record length with which the calculation is made.
        /// </summary>
        /// <param name="data">Данные запроса.</param>
        public int GetMainArchiveRecordLength(ProcessRequestData data)
        {
            // Default length in bytes of one main-archive record. This is how many bytes the stage
            // requests ask for, via a word count rounded up.
            int mainArchiveRecordLength = 52;

            // kSpV ignores the firmware version entirely. Any type other than kSpV, not only kSpA,
            // goes through the version table below.
            if (EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpV)
            {
                // kSpV: 55 bytes for hourly, 52 otherwise.
                mainArchiveRecordLength = data.EquipTask.ReqParam.ParamNumber == 1500 ? 55 : 52;
            }
            else
            {
                int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int version);
                Version currentVersion = new Version(version, 0);

                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    // The three hourly ranges (<16, 16–17, ≥18) are disjoint and cover every
                    // version, so exactly one of these assignments runs.
                    if (currentVersion < new Version(16, 0))
                    {
                        mainArchiveRecordLength = 55;
                    }

                    if (currentVersion >= new Version(16, 0) && currentVersion < new Version(18, 0))
                    {
                        mainArchiveRecordLength = 56;
                    }

                    if (currentVersion >= new Version(18, 0))
                    {
                        // For example, version 18 hourly reads 57 bytes, while
                        // GetArchiveRecordLengthForFormula still divides by 56 for a kSpA.
                        mainArchiveRecordLength = 57;
                    }
                }
                else
                {
                    // Non-hourly records grow from 52 to 54 bytes from version 8 on, the same
                    // threshold at which kSpA starts reading the additional archive.
                    if (currentVersion >= new Version(8, 0))
                    {
                        mainArchiveRecordLength = 54;
                    }
                }
            }

            // Stored by GetParsedArchive in tag.MainArchiveRecordLength and reused for every stage
            // request of the exchange.
            return mainArchiveRecordLength;
        }

        /// <summary>
        /// Returns the additional archive record length with which the calculation is made.
        /// </summary>
        /// <param name="data">Данные запроса.</param>
        public int GetAdditionalArchiveRecordLength(ProcessRequestData data)
        {
            // Default additional-record length of 2 bytes. GetParsedArchive uses this function
            // only for kSpA from version 8, so kSpA 8–17 read 2 bytes here.
            int additionalArchiveRecordLength = 2;

            // Every non-kSpA type always gets 2. The version thresholds apply only to kSpA.
            if (EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
            {
                int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int version);
                Version currentVersion = new Version(version, 0);

                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    // Hourly kSpA 18–20 reads 4 bytes, and 21 and later reads 28. The two ranges
                    // do not overlap.
                    if (currentVersion >= new Version(18, 0) && currentVersion < new Version(21, 0))
                    {
                        additionalArchiveRecordLength = 4;
                    }

                    if (currentVersion >= new Version(21, 0))
                    {
                        additionalArchiveRecordLength = 28;
                    }
                }
                else
                {
                    // Non-hourly kSpA 18–20 reads 7 bytes, and 21 and later reads 32. With 32
                    // bytes the stage-3 request asks for 16 words.
                    if (currentVersion >= new Version(18, 0) && currentVersion < new Version(21, 0))
                    {
                        additionalArchiveRecordLength = 7;
                    }

                    if (currentVersion >= new Version(21, 0))
                    {
                        additionalArchiveRecordLength = 32;
                    }
                }
            }

            // Becomes tag.AdditionalArchiveRecordLength, the size of the second request made per
            // record in stage 3.
            return additionalArchiveRecordLength;
        }

        /// <summary>
        /// Returns the number of stored archive records with which the calculation is made.
        /// </summary>
        /// <param name="data">Данные запроса.</param>
        public uint GetArchiveRecordsCount(ProcessRequestData data)
        {
            // Ring size of the archive: 1080 hourly records, 365 otherwise. IndexIncrement,
            // IndexDecrement and GetDisplacedIndexByOffset wrap within 0..count-1. The fallbacks
            // 1079 and 364 in GetParsedArchive are the last index of each ring.
            return data.EquipTask.ReqParam.ParamNumber == 1500 ? 1080u : 365u;
        }

        /// <summary>
        /// Runs after OnProcessRequest has built the binary request with a 0x00 address placeholder
        /// first and a trailing 0x00 byte. It fills in the real address and checksum, then replaces
        /// RequestData with its ModBus ASCII frame.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (Protocol.StuffRequest.Before > 0)
            {
                // The leading placeholder is overwritten only when the protocol reserves bytes
                // before the body. Otherwise the 0x00 built by OnProcessRequest stays as the
                // address.
                byte[] addressBytes = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                // Address bytes go over the start of the request, beginning at offset 0.
                Array.Copy(addressBytes, 0, data.RequestData, 0, addressBytes.Length);
            }

            // GetSum takes its buffer by ref, so it is given a copy. The checksum is written into
            // that copy, and the copy is what gets framed.
            byte[] dataToSum = new byte[data.RequestData.Length];

            Array.Copy(data.RequestData, 0, dataToSum, 0, data.RequestData.Length);

            if (Protocol.StuffRequest.After > 0)
            {
                // The sum covers everything except the last StuffRequest.After bytes. For example,
                // with 8 bytes and After = 1, bytes 0–6 are summed.
                byte[] sumBytes = Protocol.GetSum(ref dataToSum, 0, dataToSum.Length - Protocol.StuffRequest.After);
                // The sum is written into the tail, over the trailing byte(s) appended by
                // OnProcessRequest, so that slot is where the checksum ends up.
                Array.Copy(sumBytes, 0, dataToSum, dataToSum.Length - sumBytes.Length, sumBytes.Length);
            }

            // The framed bytes replace RequestData entirely.
            data.RequestData = TeploModBusASCIIProtocol.BytesToTeploModBusASCIIFrame(dataToSum);
        }

        /// <summary>
        /// Builds the binary request body: address placeholder, function number, a 4-byte
        /// address/count block, and a trailing 0x00. GetParsedArchive also calls it with the same
        /// data object to queue the next archive stage.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // Write requests are refused before any bytes are built, and
            // OnProcessRequestWriteInternal refuses them as well.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                data.Error = ErrorEnum.DataProcessingUnsupported;
                return;
            }

            List<byte> request;
            // Archive reads take their register address and word count from ProcessArchiveRequest,
            // which chooses them by the current stage and the stored tag, instead of from
            // ReadCode.
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                request = new List<byte>();
                // адрес прибора
                request.Add(0x00);

                // Номер ф-ии
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

                // Appends exactly four bytes (address high/low, word count high/low) when it
                // builds a request.
                ProcessArchiveRequest(data, request);

                // Флаг KEY, нужно отправлять до каждого запроса
                request.Add(0x00);

                // The list is copied into a new array so RequestData has exactly the built length.
                data.RequestData = new byte[request.Count];

                request.CopyTo(data.RequestData);

                // Marks the request as ready so the framing step in OnCompleteRequestData can run.
                data.Error = ErrorEnum.Ok;
                return;
            }

            // Parsed again here for the version gates below, with the same rule that 0 means an
            // unparsable setting.
            int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int vsersion);
            Version currentVersion = new Version(vsersion, 0);

            // A non-zero WriteCode is treated as the minimum firmware major version for the
            // parameter, and the check applies only to kSpA devices.
            if (data.EquipTask.ReqParam.WriteCode != 0)
            {
                if (EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    int writeCodeVersion = data.EquipTask.ReqParam.WriteCode;
                    // For example, WriteCode 18 on a kSpA reporting version 16 yields this error
                    // and no request is built.
                    if (currentVersion < new Version(writeCodeVersion, 0))
                    {
                        data.Error = ErrorEnum.ProtocolFieldInvalidValueAccessErrorCode;
                        return;
                    }
                }
            }

            // Параметр отсутствует в версии 16.0 и выше, однако в списке параметров находится.
            if (data.EquipTask.ReqParam.Id == 309017 && currentVersion >= new Version(16, 0))
            {
                // Same error code as the version gate, so the caller handles both
                // unavailable-parameter cases alike.
                data.Error = ErrorEnum.ProtocolFieldInvalidValueAccessErrorCode;
                return;
            }

            // Plain parameter read: the register address is ReadCode, and the word count comes
            // from the expected byte size.
            request = new List<byte>();
            // адрес прибора
            request.Add(0x00);

            // ф-я 
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

            // начальный адрес 
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
            // ReadCode is split big-endian. For example, 0x4000 becomes 0x40, 0x00.
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff));

            // количество слов

            // Размер буфера.
            int bufferSize;

            // Запрос итоговых значений.
            if (data.EquipTask.ReqParam.ReadCode == TotalsStartAddress)
            {
                // The totals block at 0x4000 has a fixed size of 56 bytes. For kSpA, 60 from
                // version 18 and 64 from version 21. Both kSpA checks are true at 21 or later, and
                // the second assignment wins.
                bufferSize = 56;
                if (EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    if (currentVersion >= new Version(18, 0))
                    {
                        bufferSize = 60;
                    }

                    if (currentVersion >= new Version(21, 0))
                    {
                        bufferSize = 64;
                    }
                }
            }
            else
            {
                // An explicit RawDataSize takes precedence over the size implied by the data type.
                if (data.EquipTask.ReqParam.RawDataSize > 0)
                {
                    bufferSize = data.EquipTask.ReqParam.RawDataSize;
                }
                else
                {
                    // Size in bytes derived from the parameter's TypeCode.
                    bufferSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                }
            }

            // Размер в словах.
            int bufferWordSize = bufferSize % 2 == 0 ? bufferSize >> 1 : (bufferSize + 1) >> 1;
            // Word count is the byte size rounded up to whole 16-bit registers, written
            // big-endian. For example, 56 bytes gives 28 words and 5 bytes gives 3.
            request.Add((byte)(bufferWordSize >> 8));
            request.Add((byte)(bufferWordSize & 0xff));

            // Флаг KEY, нужно отправлять до каждого запроса
            request.Add(0x00);

            // The list is copied into an array of exactly the built length.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Writes are refused on this path too, matching the early return in OnProcessRequest.
            data.Error = ErrorEnum.DataProcessingUnsupported;
        }

        /// <summary>
        /// Appends the register address and word count of the next archive read. The structure read
        /// uses a fixed register. Otherwise the choice depends on data.EquipTask.Stage and the
        /// pointers stored in the Teplo3TagInfo by the structure read.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // Parsed for the kSpA version-8 split in stage 3.
            int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int vsersion);
            Version currentVersion = new Version(vsersion, 0);

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                if (IsGetArchiveStructure(data))
                {
                    // Structure request: the bytes form big-endian register 0x026A and a count of
                    // 3 words (6 bytes). GetParsedArchive reads EEP_HOU, EEP_DAY and I2C_FLAGS
                    // from the first 5 of these bytes.
                    request.Add(2);
                    request.Add(106);
                    request.Add(0);
                    request.Add(3);
                }
                else
                {
                    // Stage requests need the tag filled in by a prior structure read. Without it,
                    // nothing is appended and an error is set.
                    if (data.EquipTask.Tag is not Teplo3TagInfo tag)
                    {
                        data.Error = ErrorEnum.ProtocolFieldInvalidValue;
                        return;
                    }

                    // Запрос начала основного архива.
                    if (data.EquipTask.Stage == 0)
                    {
                        // адрес
                        request.Add((byte)(tag.StartMainArchiveRecordAddress >> 8));
                        // Stage 0 reads the record at index 0, the start of the main archive, to
                        // learn its date.
                        request.Add((byte)(tag.StartMainArchiveRecordAddress & 0xff));

                        // Количество байт в цифровом формате (1экв = 2 байта) в архивной записи для получения. 
                        int bufferSize = tag.MainArchiveRecordLength;
                        // The record length is rounded up to words. For example, 55 bytes gives 28
                        // words, one padding byte more than the record.
                        int bufferWordSize = bufferSize % 2 == 0 ? bufferSize >> 1 : (bufferSize + 1) >> 1;
                        request.Add((byte)(bufferWordSize >> 8));
                        request.Add((byte)(bufferWordSize & 0xff));
                    }

                    // Запрос последней записи в архиве/
                    else if (data.EquipTask.Stage == 1)
                    {
                        // A record address is the start register plus the record index, without
                        // any scaling by record length. For example, start 0x1000 and youngest
                        // index 9 give 0x1009.
                        tag.YoungestArchiveRecordAddress = (tag.StartMainArchiveRecordAddress + tag.YoungestArchiveRecordIndex);
                        // The updated tag is stored back on the task so later stages see the
                        // computed address.
                        data.EquipTask.Tag = tag;

                        // адрес
                        request.Add((byte)(tag.YoungestArchiveRecordAddress >> 8));
                        request.Add((byte)(tag.YoungestArchiveRecordAddress & 0xff));

                        // Количество байт в цифровом формате (1экв = 2 байта) в архивной записи для получения. 
                        int bufferSize = tag.MainArchiveRecordLength;
                        int bufferWordSize = bufferSize % 2 == 0 ? bufferSize >> 1 : (bufferSize + 1) >> 1;
                        request.Add((byte)(bufferWordSize >> 8));
                        request.Add((byte)(bufferWordSize & 0xff));
                    }

                    // Запрос самой старой записи архива.
                    else if (data.EquipTask.Stage == 2)
                    {
                        // Stage 2 reads the record right after the youngest in ring order, or a
                        // later one if GetParsedArchive has advanced the index past unreadable
                        // records.
                        tag.OldestArchiveRecordAddress = (tag.StartMainArchiveRecordAddress + tag.OldestArchiveRecordIndex);
                        data.EquipTask.Tag = tag;

                        // адрес
                        request.Add((byte)(tag.OldestArchiveRecordAddress >> 8));
                        request.Add((byte)(tag.OldestArchiveRecordAddress & 0xff));

                        // Количество байт в цифровом формате (1экв = 2 байта) в архивной записи для получения. 
                        int bufferSize = tag.MainArchiveRecordLength;
                        int bufferWordSize = bufferSize % 2 == 0 ? bufferSize >> 1 : (bufferSize + 1) >> 1;
                        request.Add((byte)(bufferWordSize >> 8));
                        request.Add((byte)(bufferWordSize & 0xff));
                    }

                    // Запрос необходимой записи архива.
                    else if (data.EquipTask.Stage == 3)
                    {
                        // kSpA from version 8 splits each record into a main part and an
                        // additional part at separate start addresses. Stage 3 therefore issues
                        // two reads per record at the same SearchIndex, switched by
                        // FirstHalfOfArchiveСonsumed.
                        if (currentVersion >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                        {
                            if (!tag.FirstHalfOfArchiveСonsumed)
                            {
                                // First read: the main part, whose bytes carry the record date
                                // checked in GetParsedArchive.
                                int mainArchiveRecordAddress = (tag.StartMainArchiveRecordAddress + tag.SearchIndex);
                                request.Add((byte)(mainArchiveRecordAddress >> 8));
                                request.Add((byte)(mainArchiveRecordAddress & 0xff));

                                int mainBufferSize = tag.MainArchiveRecordLength;
                                int mainBufferWordSize = mainBufferSize % 2 == 0 ? mainBufferSize >> 1 : (mainBufferSize + 1) >> 1;
                                request.Add((byte)(mainBufferWordSize >> 8));
                                request.Add((byte)(mainBufferWordSize & 0xff));
                            }
                            else
                            {
                                // Second read: the additional part at the same index. For example,
                                // kSpA version 21 non-hourly asks for 32 bytes, which is 16 words.
                                int additionalArchiveRecordAddress = (tag.StartAdditionalArchiveRecordAddress + tag.SearchIndex);
                                request.Add((byte)(additionalArchiveRecordAddress >> 8));
                                request.Add((byte)(additionalArchiveRecordAddress & 0xff));

                                int additionalBufferSize = tag.AdditionalArchiveRecordLength;
                                int additionalBufferWordSize = additionalBufferSize % 2 == 0 ? additionalBufferSize >> 1 : (additionalBufferSize + 1) >> 1;
                                request.Add((byte)(additionalBufferWordSize >> 8));
                                request.Add((byte)(additionalBufferWordSize & 0xff));
                            }
                        }
                        else
                        {
                            // Any other device reads the whole record in a single request.
                            int archiveRecordAddress = (tag.StartMainArchiveRecordAddress + tag.SearchIndex);
                            // адрес
                            request.Add((byte)(archiveRecordAddress >> 8));
                            request.Add((byte)(archiveRecordAddress & 0xff));

                            // Количество байт в цифровом формате (1экв = 2 байта) в архивной записи для получения. 
                            int bufferSize = tag.MainArchiveRecordLength;
                            int bufferWordSize = bufferSize % 2 == 0 ? bufferSize >> 1 : (bufferSize + 1) >> 1;
                            request.Add((byte)(bufferWordSize >> 8));
                            request.Add((byte)(bufferWordSize & 0xff));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unwraps the reply, then either builds an archive row or hands the bytes to the base
        /// class for an ordinary parameter.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Чтение архива.
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                // Archive replies are decoded only if they are recognised as ASCII-framed.
                // Otherwise the bytes are used as they are.
                if (TeploModBusASCIIProtocol.IsTeploModBusASCII(data.ResponseData))
                {
                    data.ResponseData = TeploModBusASCIIProtocol.TeploModBusASCIIFrameToBytes(data.ResponseData);
                }

                // The high bit of the function byte marks a ModBus exception reply, and byte 2 is
                // the exception code. For example, function 0x83 with code 2 gives Err270_ModBus +
                // 2.
                if ((data.ResponseData[1] & 0x80) > 0)
                {
                    data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                    return;
                }

                // Тип массива.
                string arrayIndication = string.Empty;
                // Only array format 0x3F produces a value. Any other format leaves Value as an
                // empty string, and GetParsedArchive is never called.
                if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)
                {
                    // GetParsedArchive may return headers, an empty list when a follow-up request
                    // was queued, no-data strings, or a row. Its strings are joined by
                    // DriverHelper.SetFramesAndJoin.
                    arrayIndication = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                }

                // An error set while parsing is kept, and Value and TableKey are left untouched.
                if ((data.Error != ErrorEnum.Unknown) && (data.Error != ErrorEnum.Ok))
                {
                    return;
                }

                // Any TableKey set inside GetParsedArchive is replaced here by the task's RowKey.
                data.TableKey = data.EquipTask.RowKey;
                data.Value = arrayIndication;
                data.Error = ErrorEnum.Ok;
                return;
            }

            // Ordinary parameters are always decoded from the ASCII frame before the base class
            // parses them.
            data.ResponseData = TeploModBusASCIIProtocol.TeploModBusASCIIFrameToBytes(data.ResponseData);
            base.OnProcessResponse(data);
        }

        /// <summary>
        /// Обработка архива и итоговых значений.
        /// </summary>
        /// <param name="data">Данные запроса.</param>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            // Handles one archive reply and advances the exchange kept in the task's tag. The
            // structure reply fills a new tag and returns column headers. Stages 0–2 record the
            // start, youngest and oldest record dates. Stage 3 walks SearchIndex until a record's
            // date equals the requested row time. Whenever another read is needed, the handler
            // calls OnProcessRequest itself and returns an empty list.
            List<string> resultStrings = new List<string>();

            int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int vsersion);
            Version currentVersion = new Version(vsersion, 0);

            // Чтение структуры данных архива
            if (IsGetArchiveStructure(data))
            {
                Teplo3TagInfo tag = new Teplo3TagInfo();
                // Payload bytes as returned by GetClearedData.
                byte[] receivedBuffer = GetClearedData(data);

                // Пишем принятую структуру архива в tag.
                tag.EEP_HOU = BitConverter.ToUInt16(receivedBuffer.Take(2).ToArray(), 0);
                tag.EEP_DAY = BitConverter.ToUInt16(receivedBuffer.Skip(2).Take(2).ToArray(), 0);
                tag.I2C_FLAGS = receivedBuffer[4];

                // Вычисляем длину архивной записи для формулы.
                tag.ArchiveLength = GetArchiveRecordLengthForFormula(data);

                // Количество записей.
                tag.ArchiveRecordsCount = GetArchiveRecordsCount(data);

                // Адрес начала основного архива.
                tag.StartMainArchiveRecordAddress = data.EquipTask.ReqParam.ReadCode;

                // Длина записи основного архива.
                tag.MainArchiveRecordLength = GetMainArchiveRecordLength(data);

                // From version 8, kSpA also needs the additional archive. Its start comes from
                // RawDataOffset, and .Value throws if that is null.
                if (currentVersion >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    // Адрес начала дополнительного архива.
                    tag.StartAdditionalArchiveRecordAddress = data.EquipTask.ReqParam.RawDataOffset!.Value;

                    // Длина записи дополнительного архива.
                    tag.AdditionalArchiveRecordLength = GetAdditionalArchiveRecordLength(data);
                }

                // Это почасовые.
                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    // Bit 1 of the flags marks an expanded hourly archive.
                    bool isExpanded = ((tag.I2C_FLAGS & 0x0002) >> 1) > 0;

                    // Если архив не расширенный.
                    if (!isExpanded && tag.EEP_HOU != 0)
                    {
                        // For example, EEP_HOU = 550 with divisor 55 gives 10 - 1 = 9.
                        tag.YoungestArchiveRecordIndex = (tag.EEP_HOU / GetArchiveRecordLengthForFormula(data)) - 1;
                    }
                    // Иначе нужна формула из Teplo2.pas.
                    else if (isExpanded && tag.EEP_HOU != 0)
                    {
                        // For an expanded archive, bit 15 is forced on before dividing. For
                        // example, EEP_HOU = 256 becomes 33024, and 33024 / 55 = 600, so the index
                        // is 599.
                        int hExp = tag.EEP_HOU | 0x8000;
                        tag.YoungestArchiveRecordIndex = (hExp / GetArchiveRecordLengthForFormula(data)) - 1;
                    }
                    else
                    {
                        // A zero pointer is taken to mean the youngest record is the last slot,
                        // 1079.
                        tag.YoungestArchiveRecordIndex = 1079;
                    }
                }
                else
                {
                    // The daily pointer is counted from 40 (0x28). A pointer equal to 40 maps to
                    // the last slot, 364.
                    if (tag.EEP_DAY != 0x28)
                    {
                        // For example, EEP_DAY = 40 + 52 × 10 = 560 with divisor 52 gives 520 / 52
                        // - 1 = 9.
                        tag.YoungestArchiveRecordIndex = ((tag.EEP_DAY - 40) / GetArchiveRecordLengthForFormula(data)) - 1;
                    }
                    else
                    {
                        tag.YoungestArchiveRecordIndex = 364;
                    }
                }

                // For kSpA with parameter 1501, the oldest record is two slots after the youngest.
                // Every other case uses one slot. When that would pass the end of the ring, the
                // oldest is 0.
                if (EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA && data.EquipTask.ReqParam.ParamNumber == 1501)
                {
                    // With 365 records: youngest 362 gives oldest 364, while youngest 363 fails
                    // 363 < 363 and gives 0.
                    if ((tag.YoungestArchiveRecordIndex) < (tag.ArchiveRecordsCount - 2))
                    {
                        tag.OldestArchiveRecordIndex = (tag.YoungestArchiveRecordIndex + 2);
                    }
                    else
                    {
                        tag.OldestArchiveRecordIndex = 0;
                    }
                }
                else
                {
                    // With 1080 hourly records: youngest 9 gives oldest 10, and youngest 1079
                    // gives 0.
                    if ((tag.YoungestArchiveRecordIndex) < (tag.ArchiveRecordsCount - 1))
                    {
                        tag.OldestArchiveRecordIndex = tag.YoungestArchiveRecordIndex + 1;
                    }
                    else
                    {
                        tag.OldestArchiveRecordIndex = 0;
                    }
                }

                // The tag is stored on the task; every later stage reads it back with a cast.
                data.EquipTask.Tag = tag;

                // Header row: a "Time" column, then the field headers valid for this archive and
                // version.
                resultStrings.Add("Time");
                resultStrings.AddRange(Teplo3Field.GetTeplo3ArchiveFieldHeaders(data));

                return resultStrings;
            }

            // Чтение записи основного архива.
            if (data.EquipTask.Stage == 0)
            {
                // Здесь приходит дата - время архива.
                byte[] receivedBuffer = GetClearedData(data);

                // Stage 0 fills StartMainArchiveRecordDateTime directly through the out argument.
                // On a parse failure that field is DateTime.MinValue.
                Teplo3TagInfo tag = (Teplo3TagInfo)data.EquipTask.Tag;
                if (!GetParsedTeploDateArchiveTime(data, receivedBuffer, out tag.StartMainArchiveRecordDateTime))
                {
                    // A record of all 0xFF bytes is treated as an empty archive. All dates are set
                    // to ArchiveTimeStamp.MinTimeValue and the exchange jumps straight to stage 3.
                    if (receivedBuffer.All(val => val == 0xFF))
                    {
                        tag.StartMainArchiveRecordDateTime = ArchiveTimeStamp.MinTimeValue;
                        tag.YoungestRecordDateTime = ArchiveTimeStamp.MinTimeValue;
                        tag.OldestRecordDateTime = ArchiveTimeStamp.MinTimeValue;
                        data.EquipTask.Tag = tag;
                        data.EquipTask.Stage = 3;
                        OnProcessRequest(data);
                        return resultStrings;
                    }
                }

                // An unparsable record that is not all 0xFF still advances to the next stage,
                // carrying DateTime.MinValue.
                data.EquipTask.Tag = tag;
                data.EquipTask.Stage++;
                // Builds the next stage's request on the same data object. The empty list tells
                // OnProcessResponse there is no row yet.
                OnProcessRequest(data);
                return resultStrings;
            }

            // Чтение записи основного архива.
            if (data.EquipTask.Stage == 1)
            {
                // Здесь приходит дата - время архива.
                byte[] receivedBuffer = GetClearedData(data);

                Teplo3TagInfo tag = (Teplo3TagInfo)data.EquipTask.Tag;
                // Stage 1 stores the youngest record's date the same way. A blank record also
                // skips to stage 3 with minimum dates.
                if (!GetParsedTeploDateArchiveTime(data, receivedBuffer, out tag.YoungestRecordDateTime))
                {
                    if (receivedBuffer.All(val => val == 0xFF))
                    {
                        tag.YoungestRecordDateTime = ArchiveTimeStamp.MinTimeValue;
                        tag.OldestRecordDateTime = ArchiveTimeStamp.MinTimeValue;
                        data.EquipTask.Tag = tag;
                        data.EquipTask.Stage = 3;
                        OnProcessRequest(data);
                        return resultStrings;
                    }
                }

                data.EquipTask.Tag = tag;
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return resultStrings;
            }

            if (data.EquipTask.Stage == 2)
            {
                // Здесь приходит дата - время архива.
                byte[] receivedBuffer = GetClearedData(data);

                var tag = (Teplo3TagInfo)data.EquipTask.Tag;
                // Stage 2 reads the oldest record's date.
                if (!GetParsedTeploDateArchiveTime(data, receivedBuffer, out tag.OldestRecordDateTime))
                {
                    if (receivedBuffer.All(val => val == 0xFF))
                    {
                        // A blank oldest slot means the ring has not wrapped yet, so the oldest
                        // record is index 0 and its date is the archive start date read in stage
                        // 0.
                        tag.OldestArchiveRecordIndex = 0;
                        tag.OldestRecordDateTime = tag.StartMainArchiveRecordDateTime;
                    }
                    else
                    {
                        // A record that is unreadable but not blank is skipped. The index moves
                        // one slot forward (wrapping to 0), and stage 2 repeats without
                        // incrementing until a date parses or a blank slot is found.
                        tag.OldestArchiveRecordIndex = IndexIncrement(data, (ushort)tag.OldestArchiveRecordIndex);
                        data.EquipTask.Tag = tag;
                        OnProcessRequest(data);
                        return resultStrings;
                    }
                }

                // Search starts from the youngest index minus the distance between the requested
                // row and the youngest record, as given by ArchiveTimeStamp.GetDifferenceAbs. For
                // example, with 365 slots, youngest 9 and distance 12 gives slot 362.
                tag.SearchIndex = GetDisplacedIndexByOffset(data, (short)ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, new ArchiveTimeStamp(data.EquipTask.Span, tag.YoungestRecordDateTime)));
                data.EquipTask.Tag = tag;
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return resultStrings;
            }

            // Поиск записи относящейся к запрашиваемому интервалу.
            Teplo3TagInfo searchTag = (Teplo3TagInfo)data.EquipTask.Tag;
            // Stage 3: the reply goes into FirstArchiveArray or SecondArchiveArray, depending on
            // which half of a split kSpA record was requested.
            if (currentVersion >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
            {
                if (!searchTag.FirstHalfOfArchiveСonsumed)
                {
                    byte[] receivedMainBuffer = GetClearedData(data);

                    searchTag.FirstArchiveArray = new byte[receivedMainBuffer.Length];
                    Array.Copy(receivedMainBuffer, 0, searchTag.FirstArchiveArray, 0, receivedMainBuffer.Length);
                }
                else
                {
                    byte[] receivedMainBuffer = GetClearedData(data);

                    searchTag.SecondArchiveArray = new byte[receivedMainBuffer.Length];
                    Array.Copy(receivedMainBuffer, 0, searchTag.SecondArchiveArray, 0, receivedMainBuffer.Length);
                }
            }
            else
            {
                byte[] receivedMainBuffer = GetClearedData(data);

                searchTag.FirstArchiveArray = new byte[receivedMainBuffer.Length];
                Array.Copy(receivedMainBuffer, 0, searchTag.FirstArchiveArray, 0, receivedMainBuffer.Length);
            }

            // A row before the oldest or after the youngest record cannot be found. The index
            // steps back one slot, any half-read state is cleared, and the row is returned as no
            // data.
            if (data.EquipTask.TimeStampRow < new ArchiveTimeStamp(data.EquipTask.Span, searchTag.OldestRecordDateTime)
                || data.EquipTask.TimeStampRow > new ArchiveTimeStamp(data.EquipTask.Span, searchTag.YoungestRecordDateTime))
            {
                searchTag.SearchIndex = IndexDecrement(data, searchTag.SearchIndex);

                if (currentVersion >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    searchTag.FirstHalfOfArchiveСonsumed = false;
                }

                searchTag.FirstArchiveArray = null;
                searchTag.SecondArchiveArray = null;

                data.EquipTask.Tag = searchTag;

                // The row time is mapped to contract time and back, so the no-data row carries the
                // same normalised time a found row would.
                var archiveTimeExParam = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExParam));

                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExParam));
            }

            // The date is always taken from the first (main) buffer, so for split records it can
            // be checked before the additional part is fetched.
            if (!GetParsedTeploDateArchiveTime(data, searchTag.FirstArchiveArray!, out var parsedDateTime))
            {
                data.Error = ErrorEnum.CannotParseArchiveRecord;
                return resultStrings;
            }

            // Смещение архива.
            if (new ArchiveTimeStamp(data.EquipTask.Span, parsedDateTime) > data.EquipTask.TimeStampRow)
            {
                // The record is newer than the requested row. The index steps back one slot for
                // the next call, and this row is reported as having no data.
                searchTag.SearchIndex = IndexDecrement(data, searchTag.SearchIndex);

                if (currentVersion >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    searchTag.FirstHalfOfArchiveСonsumed = false;
                }

                searchTag.FirstArchiveArray = null;
                searchTag.SecondArchiveArray = null;

                data.EquipTask.Tag = searchTag;

                var archiveTimeExParam = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExParam));

                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExParam));
            }

            // Финальное сравнение даты запрашиваемой записи и полученной, разница по времени должны быть равна нуля.
            if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, new ArchiveTimeStamp(data.EquipTask.Span, parsedDateTime)) == 0)
            {
                // Exact match. A split kSpA record is complete only after both halves arrive, so
                // the first match only sets the flag and requests the additional part at the same
                // SearchIndex.
                if (currentVersion >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    if (!searchTag.FirstHalfOfArchiveСonsumed)
                    {
                        searchTag.FirstHalfOfArchiveСonsumed = true;
                        OnProcessRequest(data);
                        return resultStrings;
                    }

                    // With both halves held, the index steps back one slot so the next row's
                    // search starts from the preceding record.
                    searchTag.SearchIndex = IndexDecrement(data, searchTag.SearchIndex);

                    var archiveTimeExParam2 = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, parsedDateTime));
                    var archiveResultTime2 = data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExParam2);

                    // First column: the record time in contract form, formatted with Russian
                    // culture as dd.MM.yyyy HH:mm:ss.
                    resultStrings.Add(archiveResultTime2.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                    // ParseArchive reads both buffers, so they must be cleared only after this
                    // call.
                    resultStrings.AddRange(ParseArchive(data));

                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExParam2));

                    // The half flag and buffers are reset so the next record starts with a
                    // main-part read.
                    searchTag.FirstHalfOfArchiveСonsumed = false;
                    searchTag.FirstArchiveArray = null;
                    searchTag.SecondArchiveArray = null;

                    data.EquipTask.Tag = searchTag;

                    return resultStrings;
                }
                else
                {
                    // Single-read devices: the index steps back one slot for the next row, and the
                    // row is built the same way without a second fetch.
                    searchTag.SearchIndex = IndexDecrement(data, searchTag.SearchIndex);

                    var archiveTimeExpectedParam = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, parsedDateTime));
                    var archiveTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExpectedParam);

                    resultStrings.Add(archiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                    resultStrings.AddRange(ParseArchive(data));

                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeExpectedParam));

                    searchTag.FirstArchiveArray = null;
                    searchTag.SecondArchiveArray = null;

                    data.EquipTask.Tag = searchTag;
                }
            }
            else
            {
                // The record is older than the requested row, so the index moves one slot forward
                // with wrap and stage 3 repeats for the same row.
                searchTag.SearchIndex = IndexIncrement(data, searchTag.SearchIndex);

                if (currentVersion >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
                {
                    searchTag.FirstHalfOfArchiveСonsumed = false;
                }

                searchTag.FirstArchiveArray = null;
                searchTag.SecondArchiveArray = null;

                data.EquipTask.Tag = searchTag;

                data.EquipTask.Tag = searchTag;
                OnProcessRequest(data);
                return resultStrings;
            }

            // Reached by the single-read match path, carrying the time and field values.
            return resultStrings;
        }

        /// <summary>
        /// Метод для использования смещения для вычисления индекса в архиве.
        /// </summary>
        /// <param name="data">Данные ответа.</param>
        /// <param name="offset">Смещение.</param>
        /// <returns>Индекс в архиве.</returns>
        public ushort GetDisplacedIndexByOffset(ProcessResponseData data, short offset)
        {
            // Converts a backward distance from the youngest record into a ring index. A distance
            // of at least the ring size clamps to the oldest index.
            var tag = (Teplo3TagInfo)data.EquipTask.Tag;

            ushort resultIndex = 0;

            // For example, youngest 9 and offset 3 give 6, which is returned directly.
            var deltaIndex = (short)(tag.YoungestArchiveRecordIndex - offset);

            if (offset >= tag.ArchiveRecordsCount)
            {
                resultIndex = (ushort)tag.OldestArchiveRecordIndex;
            }
            else if (deltaIndex >= 0)
            {
                resultIndex = (ushort)deltaIndex;
            }
            else if (deltaIndex + (tag.ArchiveRecordsCount) >= 0)
            {
                // A negative difference wraps around the ring. For example, with 1080 slots,
                // youngest 5 and offset 10 give -5 + 1080 = 1075.
                resultIndex = (ushort)(deltaIndex + (tag.ArchiveRecordsCount));
            }
            else
            {
                // Fallback to slot 0 when even the wrapped value stays negative.
                resultIndex = 0;
            }

            return resultIndex;
        }

        /// <summary>
        /// Метод для увеличения индекса в архиве с учетом возможного переполнения.
        /// </summary>
        /// <param name="data">Данные ответа.</param>
        /// <param name="index">Индекс в архиве.</param>
        /// <returns>Индекс в архиве.</returns>
        public ushort IndexIncrement(ProcessResponseData data, ushort index)
        {
            // Ring step forward using the count stored in the task's tag. The last slot wraps to
            // 0; for example, 364 becomes 0 with 365 records.
            var tag = (Teplo3TagInfo)data.EquipTask.Tag;

            index++;

            if (index > tag.ArchiveRecordsCount - 1)
            {
                index = 0;
            }

            return index;
        }

        /// <summary>
        /// Метод для смещения индекса в архиве с учетом возможного переполнения.
        /// </summary>
        /// <param name="data">Данные ответа.</param>
        /// <param name="index">Индекс в архиве.</param>
        /// <returns>Индекс в архиве.</returns>
        public ushort IndexDecrement(ProcessResponseData data, ushort index)
        {
            var tag = (Teplo3TagInfo)data.EquipTask.Tag;

            // Оповещяем, что нам нужно найти предыдущую запись в архиве. Смещаем индекс.
            if (index != 0)
            {
                // Ring step backward. Slot 0 wraps to the last slot, for example 1079 for the
                // hourly archive.
                index--;
            }
            else
            {
                index = (ushort)(tag.ArchiveRecordsCount - 1);
            }

            return index;
        }

        /// <summary>
        /// Turns the buffered record into value strings, one per table field that is both stored
        /// and present in this version's archive layout. The strings are in the order of
        /// versionFields.
        /// </summary>
        private IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> resultStrings = new List<string>();

            // Получаем список полей из таблицы, которые используем, операция пересечения.
            List<TableFieldInfo> dataTableFieldInfos = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();

            // Получения списка полей в архиве teplo3 по версии вычислителя, операция пересечения.
            List<TableFieldInfo> versionFields = Teplo3Field.GetIntersectionOfArchiveFieldsByVersion(data, dataTableFieldInfos).ToList();

            // Получения информации о структуре архива.
            List<Teplo3Field> teplo3Fields = Teplo3Field.GetTeplo3ArchiveFieldsByVersion(data).ToList();

            // The tag carries the raw halves collected in stage 3 of GetParsedArchive.
            Teplo3TagInfo tag = (Teplo3TagInfo)data.EquipTask.Tag;

            int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Version"], out int vsersion);
            // For split kSpA records the additional bytes are appended after the main bytes. Field
            // positions from GetPositionByName are offsets into this combined buffer.
            if (new Version(vsersion, 0) >= new Version(8, 0) && EquipTypeInfo?.Code == EquipTypeCodeEnum.kSpA)
            {
                tag.FullReceivedBuffer = new byte[tag.FirstArchiveArray!.Length];
                Array.Copy(tag.FirstArchiveArray, 0, tag.FullReceivedBuffer, 0, tag.FirstArchiveArray.Length);
                tag.FullReceivedBuffer = tag.FullReceivedBuffer.Concat(tag.SecondArchiveArray!).ToArray();
            }
            else
            {
                // Single-read devices use the main record bytes alone.
                tag.FullReceivedBuffer = new byte[tag.FirstArchiveArray!.Length];
                Array.Copy(tag.FirstArchiveArray, 0, tag.FullReceivedBuffer, 0, tag.FirstArchiveArray.Length);
            }

            object? parsedValue = null;

            foreach (var info in versionFields)
            {
                if (info.DataTypeRealDevice != null && info.StoreNatural != null)
                {
                    int startIndex;
                    // A field that has no position in this version's layout is skipped and adds no
                    // string.
                    if ((startIndex = Teplo3Field.GetPositionByName(teplo3Fields, info.Name)) != -1)
                    {
                        parsedValue = null;

                        // Параметр для обработки.
                        int neededParamSize = info.DataTypeRealDevice.Size;
                        byte[] neededParamBytes = new byte[neededParamSize];

                        // Each field is copied as exactly DataTypeRealDevice.Size bytes, starting
                        // at its layout offset.
                        Array.Copy(tag.FullReceivedBuffer, startIndex, neededParamBytes, 0, neededParamSize);

                        TypeCode dataTypeCode = Type.GetTypeCode(info.DataTypeRealDevice.Type);
                        // Floats use the device's own float format. Every other type goes through
                        // the generic raw-value reader.
                        if (dataTypeCode == TypeCode.Single)
                        {
                            parsedValue = ParseTeploSingle(neededParamBytes);
                        }
                        else
                        {
                            parsedValue = VspCommonHelper.GetRawDataValue(neededParamBytes, 0, dataTypeCode);
                        }

                        // Values are turned into strings by the shared converter, the same as for
                        // single parameters.
                        resultStrings.Add(ConvertDataValueToStrValue(parsedValue, true));
                    }
                }
            }

            return resultStrings;
        }

        /// <summary>
        /// Parses one parameter from a plain read reply. The payload starts after the three header
        /// bytes of a ModBus read reply (address, function, byte count), shifted further by
        /// RawDataOffset.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object? parsedValue = null;
            TypeCode dataType = (TypeCode)data.EquipTask.ReqParam.DataType;

            // Same size rule as the request side: an explicit RawDataSize wins, otherwise the size
            // comes from the TypeCode.
            int paramLength;
            if (data.EquipTask.ReqParam.RawDataSize == 0)
            {
                paramLength = VspCommonHelper.GetDataSizeByTypeCode(dataType);
            }
            else
            {
                paramLength = data.EquipTask.ReqParam.RawDataSize;
            }

            byte[] paramBytes = new byte[paramLength];
            // For example, RawDataOffset 4 and size 4 copy reply bytes 7–10. RawDataOffset must be
            // set, since .Value throws on null.
            Array.Copy(data.ResponseData, 3 + data.EquipTask.ReqParam.RawDataOffset!.Value, paramBytes, 0, paramLength);

            if (dataType == TypeCode.String)
            {
                if (data.EquipTask.ReqParam.Format == 50)
                {
                    // Format 50 yields the first byte itself, not text.
                    parsedValue = paramBytes[0];
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_SERIAL_NUMBER)
                {
                    parsedValue = GetASCIIZStringParam(paramBytes);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH_YEAR)
                {
                    // Day and month are one BCD byte each. The year is two BCD bytes with byte 2
                    // as the high byte and byte 3 as the low one; the list order builds a
                    // little-endian UInt16.
                    var day = paramBytes[0].BcdToDec();
                    var month = paramBytes[1].BcdToDec();
                    var year = BitwiseHelper.BcdToDec(BitConverter.ToUInt16(new List<byte>() { paramBytes[3], paramBytes[2] }.ToArray(), 0));

                    parsedValue = String.Format("{0:D2}.{1:D2}.{2:D4}", day, month, year);
                }
            }
            else if (dataType != TypeCode.Empty)
            {
                // The flag formats read single bits of the first byte: bit 0 for 301/305, 1 for
                // 306, 2 for 302/307, 3 for 308, 4 for 303/309 and 6 for 304. Each yields 0 or 1.
                // For example, 0x14 gives 1 for bits 2 and 4.
                if (data.EquipTask.ReqParam.Format == FORMAT_THERMAL_SENSOR_MODE_T1_T2 || data.EquipTask.ReqParam.Format == FORMAT_WINTER_SUMMER_MODE)
                {
                    parsedValue = paramBytes[0] & (1 << 0);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_PRESSURE_VALUES_MODE)
                {
                    parsedValue = ((paramBytes[0] & (1 << 1)) >> 1);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_THERMAL_SENSOR_MODE_T3_T4 || data.EquipTask.ReqParam.Format == FORMAT_PRESSURE_SENSOR_OUTPUT_MODE_TEMPERATURE_SENSITIVITY)
                {
                    parsedValue = ((paramBytes[0] & (1 << 2)) >> 2);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_ERROR_STATUS)
                {
                    parsedValue = ((paramBytes[0] & (1 << 3)) >> 3);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_THERMAL_SENSOR_SPECIFICATION_T1_T2 || data.EquipTask.ReqParam.Format == FORMAT_PRESSURE_STATUS_DEVICE_MODEL)
                {
                    parsedValue = ((paramBytes[0] & (1 << 4)) >> 4);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_THERMAL_SENSOR_SPECIFICATIONE_T3_T4)
                {
                    parsedValue = ((paramBytes[0] & (1 << 6)) >> 6);
                }
                else if (data.EquipTask.ReqParam.Format == 123)
                {
                    // Format 123 is a full BCD date and time. If it fails to parse, an error is
                    // set and the value stays null.
                    if (GetParsedTeploDateTimeFromBCD(paramBytes, out var dateTimeValue))
                    {
                        parsedValue = dateTimeValue;
                    }
                    else
                    {
                        data.Error = ErrorEnum.CannotParseArchiveRecord;
                    }
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_POWER_LACK_TIME)
                {
                    // Byte 0 is seconds, and bytes 1–2 are minutes with byte 2 as the high byte,
                    // read as plain binary rather than BCD. For example, 0x1E, 0x02, 0x00 gives 2
                    // × 60 + 30 = 150 seconds.
                    int seconds = paramBytes[0];
                    parsedValue = (BitConverter.ToUInt16(new List<byte>() { paramBytes[1], paramBytes[2] }.ToArray(), 0) * 60) + seconds;
                }
                else if (dataType == TypeCode.Single)
                {
                    parsedValue = ParseTeploSingle(paramBytes);
                }
                else
                {
                    parsedValue = VspCommonHelper.GetRawDataValue(paramBytes, 0, dataType);
                }
            }

            // Without a known measure unit the result is an empty string with an error, even when
            // the value itself parsed.
            var currentUnitInfo = GetMeasureUnitInfo(data);
            if (currentUnitInfo == null)
            {
                data.Error = ErrorEnum.UnknownMeasureUnit;
                return string.Empty;
            }

            // Result is the value and its unit separated by a tab.
            return string.Format("{0}\t{1}", ConvertDataValueToStrValue(parsedValue, true), MeasureUnitHelper.MeasureUnitToString(currentUnitInfo));
        }

        #region Parsed Methods

        /// <summary>
        /// Reads a record's date from the archive bytes. Any exception, such as a short buffer or a
        /// BCD value that forms no valid date (as with 0xFF bytes), returns false with
        /// DateTime.MinValue.
        /// </summary>
        private bool GetParsedTeploDateArchiveTime(ProcessResponseData data, byte[] receivedBuffer, out DateTime archiveDate)
        {
            try
            {
                // The date starts at byte 49 in hourly records and at byte 48 otherwise, so a
                // buffer needs at least 55 or 52 bytes respectively.
                int indexOffsetArchiveTime = data.EquipTask.ReqParam.ParamNumber == 1500 ? 49 : 48;

                int day = receivedBuffer[indexOffsetArchiveTime].BcdToDec();
                int month = receivedBuffer[indexOffsetArchiveTime + 1].BcdToDec();
                // Year byte order is the same as in GetParsedParam: byte +2 is the high BCD pair
                // and byte +3 the low one.
                int year = BitwiseHelper.BcdToDec(BitConverter.ToUInt16(new List<byte>() { receivedBuffer[indexOffsetArchiveTime + 3], receivedBuffer[indexOffsetArchiveTime + 2] }.ToArray(), 0));

                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    // Hour is the BCD byte five past the date start. A value of 24 is turned into
                    // 00:00 of the following day.
                    int hour = receivedBuffer[indexOffsetArchiveTime + 5].BcdToDec();
                    TimeSpan offsetValue = new TimeSpan(0, 0, 0, 0);
                    if (hour == 24)
                    {
                        hour = 0;
                        offsetValue = TimeSpan.FromDays(1);
                    }
                    archiveDate = new DateTime(year, month, day, hour, 0, 0) + offsetValue;
                    return true;
                }

                // Non-hourly records carry no time, so the date is taken at midnight.
                archiveDate = new DateTime(year, month, day, 0, 0, 0);
                return true;
            }
            catch
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Layout: day, month, two-byte year (high byte first), minute at byte 4, hour at byte 5,
        /// seconds at byte 7. Byte 6 is not read. Any invalid field throws inside the try block and
        /// gives false.
        /// </summary>
        private bool GetParsedTeploDateTimeFromBCD(byte[] receivedBuffer, out DateTime dateTimeValue)
        {
            try
            {
                int day = receivedBuffer[0].BcdToDec();
                int month = receivedBuffer[1].BcdToDec();
                int year = BitwiseHelper.BcdToDec(BitConverter.ToUInt16(new List<byte>() { receivedBuffer[3], receivedBuffer[2] }.ToArray(), 0));
                int minute = receivedBuffer[4].BcdToDec();
                int hour = receivedBuffer[5].BcdToDec();
                int seconds = receivedBuffer[7].BcdToDec();

                dateTimeValue = new DateTime(year, month, day, hour, minute, seconds);
                return true;
            }
            catch
            {
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Метод разбора одинарного числа.
        /// </summary>
        /// <param name="buffer">Буфер для разбора.</param>
        private float ParseTeploSingle(byte[] buffer)
        {
            // Обнуляем.
            if (BitConverter.ToUInt32(buffer, 0) == 0)
                return 0;

            // Создаем буфер.
            List<byte> mantissa = new List<byte>() { buffer[1], buffer[0], buffer[3], buffer[2] };

            // The reorder and reverse give a little-endian integer b2 | b3<<8 | b0<<16 | b1<<24,
            // so the low 23 mantissa bits come from b2, b3 and the low 7 bits of b0.
            byte[] sortBuffer = mantissa.ToArray();
            Array.Reverse(sortBuffer);

            // Мантиисса.
            int vlMantissa = BitConverter.ToInt32(sortBuffer, 0);
            // Implicit leading 1, as in normalised binary floats. The loop adds each set fraction
            // bit: bit 22 adds 0.5, bit 21 adds 0.25, and so on.
            float mantissaFloat = 1;

            // Example: bytes 00 81 00 00 give mantissa 1.0 and exponent 0x81 - 128 = 1, so the
            // result is 2.0. With byte 0 = 0x40 the mantissa is 1.5, giving 3.0. With byte 0 =
            // 0x80 the sign bit is set, giving -2.0.
            for (int iCounter = 0; iCounter < 23; iCounter++)
            {
                int intMask = 1 << iCounter;
                if ((vlMantissa & intMask) != 0)
                {
                    // Each set bit i contributes 2^(i-23) to the fraction.
                    mantissaFloat += (float)Math.Pow(2, (iCounter - 23));
                }
            }

            // Показатемль
            float stepenInd = mantissa[0] - 128;

            // Знак числа
            bool signNum = (mantissa[1] & 0x80) != 0;

            // Результат
            float result = mantissaFloat * (float)Math.Pow(2, stepenInd);

            // Учитываем знак.
            if (signNum)
                result *= -1;

            // The exponent is byte 1 minus 128, and the sign is the top bit of byte 0. The only
            // special case is four zero bytes, which give 0.
            return result;
        }

        /// <summary>
        /// Разбор asciiz строки.
        /// </summary>
        /// <param name="bytes">Буфер для разбора.</param>
        /// <returns>Строка до первого нулевого байта без управляющих символов.</returns>
        private string GetASCIIZStringParam(byte[] bytes)
        {
            // The text ends at the first zero byte. If there is none, the whole buffer is used.
            int zeroPosition = Array.IndexOf(bytes, (byte)0);

            if (zeroPosition < 0)
            {
                zeroPosition = bytes.Length;
            }

            // Decoded as code page 1251, with control characters dropped. For example, 'A', 'B',
            // 0x0A, 0, 'C' gives "AB".
            return new string(Encoding.GetEncoding(1251).GetString(bytes, 0, zeroPosition).Where(c => !char.IsControl(c)).ToArray());
        }
        #endregion

        /// <summary>
        /// Метод установки параметров подключения устройств в зависимости их протокола обмена.
        /// </summary>
        /// <param name="portProperties">Настройки порта.</param>
        protected override void OnSetComPortCondition(ObvaTo.Drivers.Ports.TsSerialProperties portProperties)
        {
            // Only kSpV and kSpA devices get these settings. Other device types keep the port
            // properties they were given.
            var equipCode = EquipTypeInfo.Code;

            // При работе со всеми устройствами на протоколе Модбас необходимо устанавливать следующие комуникационные параметры:
            if (equipCode is EquipTypeCodeEnum.kSpV or EquipTypeCodeEnum.kSpA)
            {
                // Seven data bits, the character size of ModBus ASCII framing, with two stop bits,
                // no parity and RTS raised.
                portProperties.DataBits = 7;
                portProperties.StopBits = StopBits.Two;
                portProperties.Parity = Parity.None;
                portProperties.RtsEnable = true;
            }
        }
    }
}
