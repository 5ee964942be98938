/*
 * Reads an archive from a device over a serial port with SP-data request/reply exchanges, saves it
 * to a file and can then tell the device to clear it. The overloads that take a port name open the
 * port, hand it to the overloads that take an open SerialPort, and call ClosePort in finally.
 * ReadAsdvInternal runs a fixed sequence: two EEPROM reads, a program-memory read, a journal
 * lookup, three 12-byte FLASH reads, then a chunked FLASH read into a MemoryStream. CreateRequest
 * builds every packet sent. Cancellation exceptions are rethrown and other exceptions become error
 * codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Built on AsReader, whose OpenPort, ClosePort and ProcessRequest carry the serial exchange
    /// used by every method here.
    /// </summary>
    public class AsdvReader : AsReader
    {
        /// <summary>
        /// Время ожидания по умолчанию в секундах
        /// </summary>
        public const int DefaultTimeOut = 3;

        /// <summary>
        /// Returns uSD_READ_FAIL before opening anything when no save path is set, and
        /// UART_OPEN_ERROR when the port can't be opened. The file name comes from
        /// AsdvHelper.GetNewAsdvFileName and is written with FileMode.CreateNew. ClosePort runs in
        /// finally on every exit, including the early returns and a rethrown cancellation.
        /// </summary>
        public AsdvReaderDataResult ReadAsdvData(string comPort, int comSpeed, uint timeOut, VspPathInfo fileSavePath, AsdvReaderClearTypeEnum clearType, VspThreadWorkEventArgs args)
        {
            AsdvReaderDataResult result = new AsdvReaderDataResult();
            SerialPort serialPort = null;
            try
            {
                if (fileSavePath == null || fileSavePath.Path == VspPathEnum.None)
                {
                    result.Error = ErrorEnum.uSD_READ_FAIL;
                    return result;
                }
                args.Thread.SetProgress("Открытие порта...");
                serialPort = OpenPort(comPort, comSpeed);
                if (serialPort == null)
                {
                    result.Error = ErrorEnum.UART_OPEN_ERROR;
                    return result;
                }
                return ReadAsdvData(serialPort, timeOut, AsdvHelper.GetNewAsdvFileName(fileSavePath), FileMode.CreateNew, clearType, args);
            }
            catch (Exception ex)
            {
                // As in the other catch blocks here, cancellation exceptions reach the caller
                // unchanged and every other exception is reported as uSD_READ_FAIL.
                if (VspCommonHelper.IsCancelException(ex)) throw;
                result.Error = ErrorEnum.uSD_READ_FAIL;
                return result;
            }
            finally
            {
                ClosePort(serialPort);
            }
        }

        /// <summary>
        /// Works on a port that is already open and leaves it open. The steps run in order and each
        /// one runs only while the error is still Ok: read the archive, save the stream, then
        /// clear.
        /// </summary>
        public AsdvReaderDataResult ReadAsdvData(SerialPort serialPort, uint timeOut, string filePath, FileMode fileMode, AsdvReaderClearTypeEnum clearType, VspThreadWorkEventArgs args)
        {
            AsdvReaderDataResult result = new AsdvReaderDataResult();
            try
            {
                var error = ReadAsdvInternal(serialPort, timeOut, args, out var asdvJob, out var stream);
                if (error == ErrorEnum.Ok)
                {
                    // Stream and FilePath are filled in even when saving fails, so the caller gets
                    // the data together with FILE_CANT_CREATE.
                    result.Stream = stream;

                    if (!AsdvHelper.SaveToFile(filePath, stream, fileMode)) error = ErrorEnum.FILE_CANT_CREATE;
                    result.FilePath = filePath;
                }
                if (error == ErrorEnum.Ok)
                {
                    // Clearing happens only after a successful save. AlwaysClear always clears.
                    // SendProgRequest clears only when bit 0x80 of the job's Retry byte is set,
                    // e.g. Retry 0x83 clears and 0x03 does not. asdvJob is non-null here because
                    // ReadAsdvInternal returned Ok.
                    if (clearType == AsdvReaderClearTypeEnum.AlwaysClear || (clearType == AsdvReaderClearTypeEnum.SendProgRequest && (asdvJob.Retry & 0x80) > 0))
                    {
                        args.Thread.SetProgress("Сброс данных...");
                        error = ClearData(serialPort, timeOut, args);
                    }
                }
                result.Error = error;
                return result;
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                result.Error = ErrorEnum.uSD_READ_FAIL;
                return result;
            }
        }

        /// <summary>
        /// Returns UART_OPEN_ERROR when the port can't be opened, otherwise the result of the
        /// identity check; ClosePort runs in finally.
        /// </summary>
        public ErrorEnum CheckConnect(string comPort, int comSpeed, uint timeOut, VspThreadWorkEventArgs args)
        {
            SerialPort serialPort = null;
            try
            {
                serialPort = OpenPort(comPort, comSpeed);
                if (serialPort == null)
                {
                    return ErrorEnum.UART_OPEN_ERROR;
                }
                return CheckConnect(serialPort, timeOut, args);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                return ErrorEnum.uSD_READ_FAIL;
            }
            finally
            {
                ClosePort(serialPort);
            }
        }

        /// <summary>
        /// Identity check: program memory at 84 must return exactly 18 bytes. The text must start
        /// with "Galleza", and the first of four version parts must be 'I'.
        /// </summary>
        public ErrorEnum CheckConnect(SerialPort serialPort, uint timeOut, VspThreadWorkEventArgs args)
        {
            try
            {
                //Проверить подключение
                //Запрос чтения программной памяти с адреса 84, 18 байт
                byte[] request = CreateRequest(AsdvRequestEnum.GetProgMemory, 84, 18, new byte[2], null);
                // This request carries a two-byte prefix and is sent with stuffing turned off.
                var response = ProcessRequest(serialPort, request, 0, timeOut, args, sendStuffing: false);
                if (response.Error != ErrorEnum.Ok) return response.Error;
                // The checksum covers the received bytes from index 2 onward. Every format failure
                // below returns the same value, -1 cast to ErrorEnum, so a caller can't tell which
                // check failed.
                if (!Protocols.SpData.CheckSum(response.Buffer, 2, response.ReceivedByteCount - 2)) return (ErrorEnum)(-1);
                SpDataPackageInfo readResponse = SpDataProtocol.Unpack(response.Buffer, response.ReceivedByteCount);
                if (readResponse == null || readResponse.Function != 57) return (ErrorEnum)(-1);
                //Проверить корректность полученных данных
                if (readResponse.Data == null || readResponse.Data.Length != 18) return (ErrorEnum)(-1);
                // The 18 bytes are decoded with code page 866 before the case-insensitive prefix
                // comparison.
                string header = StringHelper.StringFromBytes(866, readResponse.Data, 0);
                if (!header.StartsWith("Galleza", StringComparison.InvariantCultureIgnoreCase)) return (ErrorEnum)(-1);
                var versionParts = EquipTypeInfo.GetVersionParts(header, 2, 4);
                if (versionParts == null || versionParts.Count != 4) return (ErrorEnum)(-1);
                if (versionParts[0] != 'I') return (ErrorEnum)(-1);

                return ErrorEnum.Ok;
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                return ErrorEnum.uSD_READ_FAIL;
            }
        }

        /// <summary>
        /// Sends the clear request and then the restart request on an open port. The clear reply is
        /// inspected only when its checksum passes; in that case it must carry function 127 and
        /// SpDataErrorEnum.Ok, or MAGIC_CHK is returned.
        /// </summary>
        public ErrorEnum ClearData(SerialPort serialPort, uint timeOut, VspThreadWorkEventArgs args)
        {
            AsReaderResult response;
            //Запрос очистки архива
            byte[] request = CreateRequest(AsdvRequestEnum.ClearData, 0, 0);
            response = ProcessRequest(serialPort, request, 0, timeOut, args, sendStuffing: false);
            if (response.Error != ErrorEnum.Ok) return response.Error;
            if (Protocols.SpData.CheckSum(response.Buffer, 2, response.ReceivedByteCount - 2))
            {
                var result = SpDataProtocol.Unpack(response.Buffer, response.ReceivedByteCount);
                var errorCode = SpDataProtocol.GetSpDataError(result);
                if (result.Function != 127 || errorCode != SpDataErrorEnum.Ok)
                    return ErrorEnum.MAGIC_CHK; //Ошибка испытательной последовательности
            }
            //Запрос выход в ядро
            request = CreateRequest(AsdvRequestEnum.RestartAndGoToKernel, 0, 0);
            // The restart request passes -1 where the other requests pass 0 or a byte count. It
            // uses a fixed 500 instead of the caller's timeOut, and only its transport error is
            // checked.
            response = ProcessRequest(serialPort, request, -1, 500, args, sendStuffing: false);
            if (response.Error != ErrorEnum.Ok) return response.Error;
            return ErrorEnum.Ok;
        }

        /// <summary>
        /// On Ok both outputs are set. On an error stream stays null, while asdvJob is already set
        /// if the failure comes after the job record was parsed. One cache array is passed by ref
        /// into every ProcessRequest: 128 bytes for the short reads, then replaced by 4096 bytes
        /// for the bulk read.
        /// </summary>
        private ErrorEnum ReadAsdvInternal(SerialPort serialPort, uint timeOut, VspThreadWorkEventArgs args, out AsdvJob asdvJob, out MemoryStream stream)
        {
            asdvJob = null;
            stream = null;

            byte[] cache = new byte[128];
            args.Thread.SetProgress("Чтение EEPROM1");
            //Чтение системной EEPROM 1 - добавляем в кэш
            byte[] request = CreateRequest(AsdvRequestEnum.GetEEPROM, 0, 16);
            // The EEPROM block at address 0 supplies the record count for job numbers below 5. Its
            // reply must pass the checksum and carry function 51 with data.
            var response = ProcessRequest(serialPort, request, 0, timeOut, args, cache: ref cache, addStuffing: false);
            if (response.Error != ErrorEnum.Ok) return response.Error;
            SpDataPackageInfo eepromResponse1 = null;
            if (Protocols.SpData.CheckSum(response.Buffer, 2, response.ReceivedByteCount - 2)) eepromResponse1 = SpDataProtocol.Unpack(response.Buffer, response.ReceivedByteCount);
            if (eepromResponse1 == null || eepromResponse1.Function != 51 || eepromResponse1.Data == null) return ErrorEnum.MAGIC_CHK;
            args.Thread.SetProgress("Чтение EEPROM2");
            //Чтение системной EEPROM 2 - добавляем в кэш
            request = CreateRequest(AsdvRequestEnum.GetEEPROM, 512, 16);
            // The EEPROM block at address 512 supplies the record count for job numbers 5 and
            // above.
            response = ProcessRequest(serialPort, request, 0, timeOut, args, cache: ref cache, addStuffing: false);
            if (response.Error != ErrorEnum.Ok) return response.Error;
            SpDataPackageInfo eepromResponse2 = null;
            if (Protocols.SpData.CheckSum(response.Buffer, 2, response.ReceivedByteCount - 2)) eepromResponse2 = SpDataProtocol.Unpack(response.Buffer, response.ReceivedByteCount);
            if (eepromResponse2 == null || eepromResponse2.Function != 51 || eepromResponse2.Data == null) return ErrorEnum.MAGIC_CHK;
            args.Thread.SetProgress("Чтение программной памяти");
            //Чтение программной памяти - добавляем в кэш
            request = CreateRequest(AsdvRequestEnum.GetProgMemory, 84, 46);
            // 46 bytes from address 84 cover the 18-byte text that CheckConnect also reads,
            // followed by seven 4-byte journal entries (18 + 7 × 4 = 46). The reply function must
            // be 57.
            response = ProcessRequest(serialPort, request, 0, timeOut, args, cache: ref cache, addStuffing: false);
            if (response.Error != ErrorEnum.Ok) return response.Error;
            SpDataPackageInfo progResponse = null;
            if (Protocols.SpData.CheckSum(response.Buffer, 2, response.ReceivedByteCount - 2)) progResponse = SpDataProtocol.Unpack(response.Buffer, response.ReceivedByteCount);
            if (progResponse == null || progResponse.Function != 57 || progResponse.Data == null) return ErrorEnum.MAGIC_CHK;

            // Stays -1 unless a journal entry marked 0x00 is found.
            int jobIndex = -1;
            const int offset = 18;
            //Ищем задание в журнале
            for (int i = 0; i < 7; i++)
            {
                // Entry i starts at 18 + 4i. A first byte of 0xFF ends the journal with no job,
                // and 0x00 marks the entry whose second byte is the job number; any other first
                // byte moves on to the next entry. Example: entries starting 05 and then 00 07
                // give i = 1 at offset 22 and jobIndex 7.
                int addressOffset = offset + i * 4;
                if (progResponse.Data[addressOffset] == 0xFF)
                {
                    break;
                }
                if (progResponse.Data[addressOffset] == 0x00)
                {
                    jobIndex = progResponse.Data[addressOffset + 1];
                    break;
                }
            }
            // FLOW_ERROR when the journal ends early or all seven entries are skipped.
            if (jobIndex < 0)
            {
                return ErrorEnum.FLOW_ERROR;
            }

            int count = 0;
            // Little-endian 16-bit count from the first two bytes of the chosen EEPROM block, e.g.
            // 0x2C, 0x01 gives 44 + 256 = 300.
            if (jobIndex < 5) count = eepromResponse1.Data[0] + eepromResponse1.Data[1] * 256;
            else count = eepromResponse2.Data[0] + eepromResponse2.Data[1] * 256;
            // Only a count of 2 or more goes on to the FLASH reads.
            if (count == 0) return ErrorEnum.ASDV_NO_DATA;
            if (count == 1) return ErrorEnum.uSD_READ_NOT;
            args.Thread.SetProgress("Чтение заголовка задания");
            //Читаем адрес задания по номеру
            request = CreateRequest(AsdvRequestEnum.GetFLASH, 0, 12);
            // The 12-byte record at FLASH address 0 is parsed as AsdvHeader, and its Address
            // locates the job record. Only the first 12 bytes of the response buffer are copied.
            response = ProcessRequest(serialPort, request, 12, timeOut, args, cache: ref cache, addStuffing: false);
            if (response.Error != ErrorEnum.Ok) return response.Error;
            byte[] asdvHeaderBuffer = new byte[12];
            Array.Copy(response.Buffer, 0, asdvHeaderBuffer, 0, 12);
            var asdvHeader = AsdvHeader.Parse(asdvHeaderBuffer);
            if (asdvHeader == null) return ErrorEnum.ASDV_FORMAT_ERROR;
            args.Thread.SetProgress("Чтение задания");
            //Читаем задание
            request = CreateRequest(AsdvRequestEnum.GetFLASH, asdvHeader.Address, 12);
            // The job record sits at the header's address; once it parses, the out asdvJob is set
            // even if a later step fails.
            response = ProcessRequest(serialPort, request, 12, timeOut, args, cache: ref cache, addStuffing: false);
            if (response.Error != ErrorEnum.Ok)
            {
                return response.Error;
            }
            byte[] asdvJobBuffer = new byte[12];
            Array.Copy(response.Buffer, 0, asdvJobBuffer, 0, 12);
            var job = AsdvJob.Parse(asdvJobBuffer);
            if (job == null) return ErrorEnum.ASDV_FORMAT_ERROR;
            asdvJob = job;
            args.Thread.SetProgress("Чтение оглавления");
            //Читаем оглавление
            request = CreateRequest(AsdvRequestEnum.GetFLASH, count * 12, 12);
            // The catalog record sits at count × 12, e.g. count 300 gives address 3600. It must
            // parse with DriverType 0xFF.
            response = ProcessRequest(serialPort, request, 12, timeOut, args, cache: ref cache, addStuffing: false);
            if (response.Error != ErrorEnum.Ok)
            {
                return response.Error;
            }
            byte[] asdvCatalogBuffer = new byte[12];
            Array.Copy(response.Buffer, 0, asdvCatalogBuffer, 0, 12);
            var catalog = AsdvHeader.Parse(asdvCatalogBuffer);
            if (catalog == null || catalog.DriverType != 0xFF) return ErrorEnum.ASDV_FORMAT_ERROR;
            // Address + 2 is the total number of bytes read from FLASH address 0. The upper bound
            // keeps that sum inside int, e.g. int.MaxValue - 2 gives exactly int.MaxValue.
            if (catalog.Address < 0 || catalog.Address > int.MaxValue - 2) return ErrorEnum.ASDV_FORMAT_ERROR;

            args.Thread.SetProgress(0, "Получение данных 0%");
            // The larger cache is used for the bulk chunk reads.
            cache = new byte[4096];
            int readBytes = 0;
            int readBytesTotal = catalog.Address + 2;
            int percent = 0;
            int retry = 0;
            int maxRetry = 3;
            MemoryStream readStream = new MemoryStream();
            while (readBytes < readBytesTotal)
            {
                // Each chunk asks for the bytes still remaining, capped at the length of the
                // previous response buffer.
                int readLength = readBytesTotal - readBytes <= response.Buffer.Length ? readBytesTotal - readBytes : response.Buffer.Length;
                request = CreateRequest(AsdvRequestEnum.GetFLASH, readBytes, readLength);
                response = ProcessRequest(serialPort, request, readLength, timeOut, args, cache: ref cache, addStuffing: false);
                if (response.Error != ErrorEnum.Ok)
                {
                    bool canExit = true;
                    if (response.Error == ErrorEnum.ERR_TX_RX)
                    {
                        // Only ERR_TX_RX is retried, and only while consecutive failures stay
                        // below maxRetry. Failures 1 and 2 repeat the same chunk and the third
                        // returns the error; any other error returns at once. A successful chunk
                        // resets the counter to 0.
                        retry++;
                        if (retry < maxRetry)
                        {
                            canExit = false;
                            args.Thread.SetProgress(percent, $"Получение данных {percent}%, повтор: {retry + 1}");
                        }
                    }
                    if (canExit)
                    {
                        return response.Error;
                    }
                }
                else
                {
                    retry = 0;
                    // The received count moves readBytes forward, and readBytes becomes the
                    // address of the next request.
                    readBytes += response.ReceivedByteCount;
                    readStream.Write(response.Buffer, 0, readLength);
                }
                // The product is computed in long so readBytes × 100 fits for any int size, e.g.
                // 1500 of 3000 bytes gives 50. Progress is reported only when the whole percent
                // changes.
                int currentPercent = (int)(((long)readBytes * 100) / readBytesTotal);
                if (percent != currentPercent)
                {
                    percent = currentPercent;
                    args.Thread.SetProgress(percent, $"Получение данных {percent}%");
                }
                // Pauses 5 ms through args.Thread between chunk requests.
                args.Thread.Sleep(5);
            }
            args.Thread.SetProgress(100, $"Получение данных 100%");
            stream = readStream;
            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Shorthand that sends no prefix and no payload.
        /// </summary>
        public byte[] CreateRequest(AsdvRequestEnum requestType, int address, int length)
        {
            return CreateRequest(requestType, address, length, null, null);
        }

        /// <summary>
        /// Packs an SpDataPackageInfo with SpDataProtocol.Pack. EEPROM and program-memory reads
        /// send a little-endian 16-bit address and an 8-bit length, so only the low bytes of larger
        /// values go out. FLASH reads send a 32-bit address and a 32-bit length, e.g. address
        /// 0x12345 goes out as 45 23 01 00. WriteSetting and SetTask send dataBytes as given. A
        /// request type not listed leaves Function at 0 with empty data.
        /// </summary>
        public byte[] CreateRequest(AsdvRequestEnum requestType, int address, int length, byte[] prefixBytes, byte[] dataBytes)
        {
            SpDataPackageInfo result = new SpDataPackageInfo();
            List<byte> dataList = new List<byte>(8);

            switch (requestType)
            {
                case AsdvRequestEnum.GetEEPROM:
                    result.Function = 50;
                    dataList.Add((byte)(address & 0xFF));
                    dataList.Add((byte)((address & 0xFF00) >> 8));
                    dataList.Add((byte)(length & 0xFF));
                    break;
                case AsdvRequestEnum.GetProgMemory:
                    result.Function = 56;
                    dataList.Add((byte)(address & 0xFF));
                    dataList.Add((byte)((address & 0xFF00) >> 8));
                    dataList.Add((byte)(length & 0xFF));
                    break;
                case AsdvRequestEnum.GetFLASH:
                    result.Function = 54;
                    dataList.Add((byte)(address & 0xFF));
                    dataList.Add((byte)((address & 0xFF00) >> 8));
                    dataList.Add((byte)((address & 0xFF0000) >> 16));
                    dataList.Add((byte)((address & 0xFF000000) >> 24));
                    dataList.Add((byte)(length & 0xFF));
                    dataList.Add((byte)((length & 0xFF00) >> 8));
                    dataList.Add((byte)((length & 0xFF0000) >> 16));
                    dataList.Add((byte)((length & 0xFF000000) >> 24));
                    break;
                case AsdvRequestEnum.WriteSetting:
                    result.Function = 49;
                    if (dataBytes != null && dataBytes.Length > 0)
                    {
                        dataList.AddRange(dataBytes);
                    }
                    break;
                case AsdvRequestEnum.SetTask:
                    result.Function = 51;
                    if (dataBytes != null && dataBytes.Length > 0)
                    {
                        dataList.AddRange(dataBytes);
                    }
                    break;
                case AsdvRequestEnum.ClearData:
                    result.Function = 52;
                    break;
                case AsdvRequestEnum.RestartAndGoToKernel:
                    result.Function = 128;
                    break;
                case AsdvRequestEnum.CommandGoToLoader:
                    result.Function = 130;
                    break;
            }

            result.Data = dataList.ToArray();

            // The packed buffer grows by two and shifts right two bytes (Array.Copy handles the
            // overlapping copy), then the prefix is copied to the front. A two-byte prefix such as
            // CheckConnect's therefore fills exactly the first two bytes.
            if (prefixBytes != null && prefixBytes.Length > 0)
            {
                var buffer = SpDataProtocol.Pack(result);
                Array.Resize(ref buffer, buffer.Length + 2);
                Array.Copy(buffer, 0, buffer, 2, buffer.Length - 2);
                Array.Copy(prefixBytes, 0, buffer, 0, prefixBytes.Length);
                return buffer;
            }

            return SpDataProtocol.Pack(result);
        }
    }
}
