using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Drivers;

namespace ObvaTo.Drivers
{
    public class SpDataProtocol : Protocol
    {
        #region Const

        // Protocol

        public const byte SOH = 0x01;
        public const byte STX = 0x02;
        public const byte ETX = 0x03;

        public const byte DLE = 0x10;

        /// <summary>
        /// Адрес устройа, принятого в протоколе БД ССПИ за широковещательный
        /// </summary>
        public const byte ISI = 0x1F;

        // Data

        /// <summary>
        /// Начальное включение бита контроля
        /// </summary>
        public const byte FuncInitRequest = 0x3E;
        public const byte FuncInitResponse = 0x3F;

        public const byte FuncSwLogRequest = 0x40;
        public const byte FuncSwLogResponse = 0x41;

        public const byte FuncReadSettingRequest = 0x32;
        public const byte FuncReadSettingResponse = 0x33;

        public const byte FuncClearDataRequest = 0x34;

        public const byte FuncReadFlashRequest = 0x36;
        public const byte FuncReadFlashResponse = 0x37;

        public const byte FuncReadEepromRequest = 0x38;
        public const byte FuncReadEepromResponse = 0x39;

        public const byte FuncWriteSettingRequest = 0x31;

        public const byte FuncGoToKernelRequest = 0x80;
        public const byte FuncGoToLoaderRequest = 0x82;

        /// <summary>
        /// Передача байтового массива для проверки пароля правильности
        /// </summary>
        public const byte FuncPasswordRequest = 0x88;

        public const byte FuncResponse = 0x7F;

        /// <summary>
        /// 0x28 ретранслирование Modbus запроса
        /// </summary>
        public const byte FuncModbusRequest = 0x28;

        /// <summary>
        /// 0x29 ответ на ретранслированный запрос
        /// </summary>
        public const byte FuncModbusResponse = 0x29;

        /// <summary>
        /// 0x2B ретранслирование свободного обмена BitBus
        /// </summary>
        public const byte FuncBitbusRequest = 0x2B;

        /// <summary>
        /// 0x2C ответ на ретранслированный запрос свободного обмена BitBus
        /// </summary>
        public const byte FuncBitbusResponse = 0x2C;

        public const byte FuncReadParamRequest = 0x90;
        public const byte FuncReadParamResponse = 0x91;

        public const byte FuncWriteParamRequest = 0x92;

        public const byte HT = 0x09;
        public const byte FF = 0x0C;

        #endregion Const

        #region Variabke

        /// <summary>
        /// не проверяет требуемый адрес из-за того что широковещательный адрес будет равен
        /// требуемому адресу
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        /// <summary>
        /// Truncates to one byte, so addresses above 255 wrap.
        /// </summary>
        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        /// <summary>
        /// Returns true when the CRC over the range, including its trailing two CRC bytes, is zero.
        /// </summary>
        public bool CheckSum(byte[] buffer, int offset, int count)
        {
            var sum = GetSum(ref buffer, offset, count);
            return (sum.Length == 2) && (sum[0] == 0) && (sum[1] == 0);
        }

        /// <summary>
        /// Offset 2 skips the leading DLE, SOH pair. Running the CRC over the frame with its own
        /// two CRC bytes appended yields zero, so a valid frame gives 00 00.
        /// </summary>
        public override bool CheckSum(ref byte[] buffer)
        {
            var sum = GetSum(ref buffer, 2, buffer.Length - 2);
            return (sum.Length == 2) && (sum[0] == 0) && (sum[1] == 0);
        }

        /// <summary>
        /// Table-driven CRC-16, processed high bit first, with start value 0. The result is stored
        /// high byte first.
        /// </summary>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte index;
            ushort crcDifference = 0;
            unchecked
            {
                for (int i = 0; i < count; i++)
                {
                    index = (byte)(((crcDifference >> 8) ^ buffer[offset + i]) & 0xFF);
                    crcDifference = (ushort)((crcDifference << 8) ^ crcTable[index]);
                }
            }
            byte[] crc = new byte[2];
            crc[0] = (byte)(crcDifference >> 8);
            crc[1] = (byte)(crcDifference);

            return crc;
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        private static uint[] crcTable =
            {
            0x0000, 0x1021, 0x2042, 0x3063, 0x4084, 0x50A5, 0x60C6, 0x70E7,
            0x8108, 0x9129, 0xA14A, 0xB16B, 0xC18C, 0xD1AD, 0xE1CE, 0xF1EF,
            0x1231, 0x0210, 0x3273, 0x2252, 0x52B5, 0x4294, 0x72F7, 0x62D6,
            0x9339, 0x8318, 0xB37B, 0xA35A, 0xD3BD, 0xC39C, 0xF3FF, 0xE3DE,
            0x2462, 0x3443, 0x0420, 0x1401, 0x64E6, 0x74C7, 0x44A4, 0x5485,
            0xA56A, 0xB54B, 0x8528, 0x9509, 0xE5EE, 0xF5CF, 0xC5AC, 0xD58D,
            0x3653, 0x2672, 0x1611, 0x0630, 0x76D7, 0x66F6, 0x5695, 0x46B4,
            0xB75B, 0xA77A, 0x9719, 0x8738, 0xF7DF, 0xE7FE, 0xD79D, 0xC7BC,
            0x48C4, 0x58E5, 0x6886, 0x78A7, 0x0840, 0x1861, 0x2802, 0x3823,
            0xC9CC, 0xD9ED, 0xE98E, 0xF9AF, 0x8948, 0x9969, 0xA90A, 0xB92B,
            0x5AF5, 0x4AD4, 0x7AB7, 0x6A96, 0x1A71, 0x0A50, 0x3A33, 0x2A12,
            0xDBFD, 0xCBDC, 0xFBBF, 0xEB9E, 0x9B79, 0x8B58, 0xBB3B, 0xAB1A,
            0x6CA6, 0x7C87, 0x4CE4, 0x5CC5, 0x2C22, 0x3C03, 0x0C60, 0x1C41,
            0xEDAE, 0xFD8F, 0xCDEC, 0xDDCD, 0xAD2A, 0xBD0B, 0x8D68, 0x9D49,
            0x7E97, 0x6EB6, 0x5ED5, 0x4EF4, 0x3E13, 0x2E32, 0x1E51, 0x0E70,
            0xFF9F, 0xEFBE, 0xDFDD, 0xCFFC, 0xBF1B, 0xAF3A, 0x9F59, 0x8F78,
            0x9188, 0x81A9, 0xB1CA, 0xA1EB, 0xD10C, 0xC12D, 0xF14E, 0xE16F,
            0x1080, 0x00A1, 0x30C2, 0x20E3, 0x5004, 0x4025, 0x7046, 0x6067,
            0x83B9, 0x9398, 0xA3FB, 0xB3DA, 0xC33D, 0xD31C, 0xE37F, 0xF35E,
            0x02B1, 0x1290, 0x22F3, 0x32D2, 0x4235, 0x5214, 0x6277, 0x7256,
            0xB5EA, 0xA5CB, 0x95A8, 0x8589, 0xF56E, 0xE54F, 0xD52C, 0xC50D,
            0x34E2, 0x24C3, 0x14A0, 0x0481, 0x7466, 0x6447, 0x5424, 0x4405,
            0xA7DB, 0xB7FA, 0x8799, 0x97B8, 0xE75F, 0xF77E, 0xC71D, 0xD73C,
            0x26D3, 0x36F2, 0x0691, 0x16B0, 0x6657, 0x7676, 0x4615, 0x5634,
            0xD94C, 0xC96D, 0xF90E, 0xE92F, 0x99C8, 0x89E9, 0xB98A, 0xA9AB,
            0x5844, 0x4865, 0x7806, 0x6827, 0x18C0, 0x08E1, 0x3882, 0x28A3,
            0xCB7D, 0xDB5C, 0xEB3F, 0xFB1E, 0x8BF9, 0x9BD8, 0xABBB, 0xBB9A,
            0x4A75, 0x5A54, 0x6A37, 0x7A16, 0x0AF1, 0x1AD0, 0x2AB3, 0x3A92,
            0xFD2E, 0xED0F, 0xDD6C, 0xCD4D, 0xBDAA, 0xAD8B, 0x9DE8, 0x8DC9,
            0x7C26, 0x6C07, 0x5C64, 0x4C45, 0x3CA2, 0x2C83, 0x1CE0, 0x0CC1,
            0xEF1F, 0xFF3E, 0xCF5D, 0xDF7C, 0xAF9B, 0xBFBA, 0x8FD9, 0x9FF8,
            0x6E17, 0x7E36, 0x4E55, 0x5E74, 0x2E93, 0x3EB2, 0x0ED1, 0x1EF0
            };

        public static readonly byte[] DataError = new byte[] { 0x09, 0x8E, 0xE8, 0xA8, 0xA1, 0xAA, 0xA0 };
        public static readonly byte[] DataBusy = new byte[] { 0x09, 0x87, 0xA0, 0xAD, 0xEF, 0xE2, 0xAE };
        public static readonly byte[] DataErrorCrc = new byte[] { 0x09, 0x8A, 0x91, 0x20, 0x8E, 0xE8, 0xA8, 0xA1, 0xAA, 0xA0 };
        public static readonly byte[] DataOk = new byte[] { 0x09, 0x0C };

        /// <summary>
        /// Функции, имеющие параметры функции
        /// </summary>
        public static readonly int[] FunctionWithParameter = { 0x03, 0x7F, 0x14, 0x20, 0x21 };

        /// <summary>
        /// Only FuncResponse frames are classified. The data must start with one of the status
        /// blocks, and anything else returns Unknown.
        /// </summary>
        public static SpDataErrorEnum GetSpDataError(SpDataPackageInfo packageInfo)
        {
            var ret = SpDataErrorEnum.Unknown;

            if (packageInfo != null && packageInfo.Data != null && packageInfo.Function == FuncResponse)
            {
                if (CheckExistBlock(packageInfo.Data, 0, DataError) == 0)
                {
                    ret = SpDataErrorEnum.Error;
                }
                else if (CheckExistBlock(packageInfo.Data, 0, DataBusy) == 0)
                {
                    ret = SpDataErrorEnum.Busy;
                }
                else if (CheckExistBlock(packageInfo.Data, 0, DataErrorCrc) == 0)
                {
                    ret = SpDataErrorEnum.ErrorCrc;
                }
                else if (CheckExistBlock(packageInfo.Data, 0, DataOk) == 0)
                {
                    // All status blocks start with HT. Ok is the shortest block and is checked
                    // last.
                    ret = SpDataErrorEnum.Ok;
                }
            }

            return ret;
        }

        /// <summary>
        /// Проверяет наличие блока в буфере
        /// </summary>
        /// <param name="buffer">Буфер</param>
        /// <param name="offset">Смещение от начала буфера</param>
        /// <param name="requiredBlock">Быйт проверки</param>
        /// <returns>0-в случае успеха; -1 - не совпадает</returns>
        public static int CheckExistBlock(byte[] buffer, int offset, byte[] requiredBlock)
        {
            if (requiredBlock.Length == 0)
            {
                return -1;
            }

            if (offset + requiredBlock.Length > buffer.Length)
            {
                return -1;
            }

            for (int i = 0; i < requiredBlock.Length; i++)
            {
                if (buffer[offset + i] != requiredBlock[i])
                {
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Ищет маркер байта в буфере
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="requiredByte"></param>
        /// <returns>
        /// Если байт не найдет то возвращаем -1
        /// </returns>
        public static int FindMarker(byte requiredByte, byte[] buffer, int offset, int count)
        {
            return FindMarker(requiredByte, buffer, offset, (long)count);
        }

        /// <summary>
        /// Byte stuffing: a data byte equal to DLE is sent twice, so a single DLE inside a frame
        /// always starts a marker pair.
        /// </summary>
        private static void PackByte(ref byte[] buffer, ref int pos, byte dataByte)
        {
            //Если это спецкод то его будем кодировать 0x10,0x10
            buffer[pos++] = dataByte;
            if (dataByte == DLE)
            {
                buffer[pos++] = DLE;
            }
        }

        private static void PackBytes(ref byte[] buffer, ref int pos, byte[] dataBytes)
        {
            foreach (byte b in dataBytes)
            {
                //Если это спецкод то его будем кодировать 0x10,0x10
                buffer[pos++] = b;
                if (b == DLE)
                {
                    buffer[pos++] = DLE;
                }
            }
        }

        /// <summary>
        /// Skips the first DLE of a doubled pair and returns the second.
        /// </summary>
        private static byte UnpackByte(ref byte[] buffer, ref int pos)
        {
            if (buffer[pos] == DLE)
            {
                pos = pos + 1;
            }

            return buffer[pos++];
        }

        /// <summary>
        /// Allocates for the stuffed length and then trims to the real count. For example, the
        /// stuffed bytes 10 10 41 (3 bytes) give 10 41 (2 bytes). nextPos is exclusive.
        /// </summary>
        private static byte[] UnpackBytes(ref byte[] buffer, ref int pos, int nextPos)
        {
            var data = new byte[nextPos - pos];

            int dataPos = 0;
            while (pos < nextPos)
            {
                if (buffer[pos] == DLE)
                {
                    pos = pos + 1;
                }

                data[dataPos++] = buffer[pos++];
            }

            Array.Resize(ref data, dataPos);
            return data;
        }

        #endregion Variabke

        #region Function

        /// <summary>
        /// Ищет маркер байта в буфере
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="requiredByte"></param>
        /// <returns>
        /// Если байт не найдет то возвращаем -1
        /// </returns>
        public static int FindMarker(byte requiredByte, byte[] buffer, int offset, long count)
        {
            if (offset < 0 || offset >= buffer.Length)
            {
                return -1;
            }
            if (count <= 0)
            {
                return -1;
            }

            // The search end is clamped to the buffer length, so count may overrun the buffer.
            long end = ((offset + count) <= buffer.Length) ? (offset + count) : buffer.Length;

            int nextByte = 0;
            for (int i = offset; i < end; i++)
            {
                if (buffer[i] == DLE)
                {
                    // For SOH, every DLE arms the match without pair counting, so any DLE directly
                    // before SOH starts a frame.
                    if (requiredByte == SOH)
                    {
                        nextByte = 1;
                        continue;
                    }
                    else
                    {
                        if (nextByte == 0)
                        {
                            nextByte = 1;
                            continue;
                        }
                        else
                        {
                            nextByte = 0;
                            continue;
                        }
                    }
                }
                else if ((buffer[i] == requiredByte) && (i > 0) && (nextByte == 1))
                {
                    return i - 1;
                }

                nextByte = 0;
            }

            return -1;
        }

        /// <summary>
        /// Получить номер функции
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static int GetFunctionNumber(byte[] buffer, int offset, long count)
        {
            return buffer[FindMarker(ISI, buffer, offset, count) + 2];
        }

        #region Pack/Unpack

        /// <summary>
        /// Frame layout: DLE SOH, destination, source, DLE ISI, function, parameters, DLE STX,
        /// data, DLE ETX, then CRC high and low. Marker pairs are never stuffed. Addresses,
        /// function, parameters and data are.
        /// </summary>
        public static byte[] Pack(SpDataPackageInfo packageInfo)
        {
            //Предварительный размер буфера
            //SOH, STX, ETX, ISI, dl, dh = 20
            int bufferLength = 20;

            if (packageInfo.FunctionParams != null)
            {
                bufferLength += packageInfo.FunctionParams.Length * 2;
            }

            if (packageInfo.Data != null)
            {
                bufferLength += packageInfo.Data.Length * 2;
            }

            var buffer = new byte[bufferLength];

            int pos = 0;
            buffer[pos++] = DLE;
            buffer[pos++] = SOH;
            PackByte(ref buffer, ref pos, packageInfo.DestinationAddress);
            PackByte(ref buffer, ref pos, packageInfo.SourceAddress);
            buffer[pos++] = DLE;
            buffer[pos++] = ISI;
            PackByte(ref buffer, ref pos, packageInfo.Function);
            // Параметры функции
            if (packageInfo.FunctionParams != null && packageInfo.FunctionParams.Length > 0)
            {
                PackBytes(ref buffer, ref pos, packageInfo.FunctionParams);
            }

            buffer[pos++] = DLE;
            buffer[pos++] = STX;
            //Данные
            if (packageInfo.Data != null && packageInfo.Data.Length > 0)
            {
                PackBytes(ref buffer, ref pos, packageInfo.Data);
            }

            buffer[pos++] = DLE;
            buffer[pos++] = ETX;

            //Контрольная сумма
            var crc = Protocols.SpData.GetSum(ref buffer, 2, pos - 2);
            buffer[pos++] = crc[0];
            buffer[pos++] = crc[1];

            // Trims the worst-case buffer to the real frame length.
            Array.Resize(ref buffer, pos);

            return buffer;
        }

        public static SpDataPackageInfo Unpack(byte[] buffer)
        {
            return Unpack(buffer, buffer.Length);
        }

        /// <summary>
        /// Returns null when fewer than 13 bytes are given or a marker is missing. The CRC is not
        /// checked here. The SOH marker must start at offset 0 or 1, because only 2 bytes are
        /// searched.
        /// </summary>
        public static SpDataPackageInfo Unpack(byte[] buffer, int lenght)
        {
            if (buffer.Length < 13)
            {
                return null;
            }

            var spDatapackageInfo = new SpDataPackageInfo();

            //Проверяем наличие SOH и ISI в заголовке
            int posSOH = FindMarker(SOH, buffer, 0, 2);
            // Each marker is searched after the previous one, so the order SOH, ISI, STX, ETX is
            // enforced.
            int posISI = FindMarker(ISI, buffer, posSOH + 2, lenght);

            if ((posSOH < 0) || (posSOH + 2 + 2 > buffer.Length) ||
                (posISI < 0) || (posISI + 2 + 1 > buffer.Length))
            {
                return null;
            }

            //Проверяем другие маркеры
            int posSTX = FindMarker(STX, buffer, posISI + 2, lenght);
            int posETX = FindMarker(ETX, buffer, posSTX + 2, lenght);

            if ((posSTX < 0) || (posSTX + 2 > buffer.Length) ||
                (posETX < 0) || (posETX + 2 > buffer.Length))
            {
                return null;
            }

            //Заполняем свойства класса по смещениям
            int pos = posSOH + 2;
            spDatapackageInfo.DestinationAddress = UnpackByte(ref buffer, ref pos);
            spDatapackageInfo.SourceAddress = UnpackByte(ref buffer, ref pos);

            pos = posISI + 2;
            spDatapackageInfo.Function = UnpackByte(ref buffer, ref pos);
            // Parameters exist only when bytes remain between the function byte and DLE, STX.
            // Otherwise FunctionParams stays null.
            if (pos < posSTX)
            {
                spDatapackageInfo.FunctionParams = UnpackBytes(ref buffer, ref pos, posSTX);
            }

            pos = posSTX + 2;
            spDatapackageInfo.Data = UnpackBytes(ref buffer, ref pos, posETX);

            return spDatapackageInfo;
        }

        #endregion Pack/Unpack

        /// <summary>
        /// Finds only the first complete frame in the stream, starting at offset 0, and returns at
        /// most one response link. ReviewedBytes and ResponseLink stay unset when no frame is
        /// complete or when a reply is for another parameter.
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo requestInfo = new ResponseStreamInfo();

            int pos = 0;

            var buffer = stream.GetBuffer();

            while ((stream.Length - pos) >= 3)
            {
                pos = SpDataProtocol.FindMarker(SpDataProtocol.SOH, buffer, pos, stream.Length - pos);

                //Если SOH - символ не найден раньше не нашли начала пакета - выходим.
                if (pos < 0)
                {
                    break;
                }

                var posDlEtx = SpDataProtocol.FindMarker(SpDataProtocol.ETX, buffer, pos, stream.Length - pos);
                // A frame is complete only when the DLE, ETX pair and both CRC bytes are already
                // in the stream, which is at least 4 bytes from the marker.
                if ((posDlEtx <= 0) || ((stream.Length - posDlEtx) < 4))
                {
                    break;
                }

                // Moves past the DLE, ETX pair and the two CRC bytes, so the frame end is
                // exclusive. For example, ETX marker at 30 gives a frame end of 34.
                posDlEtx = posDlEtx + 4;

                // The function byte sits two bytes after the DLE of the DLE, ISI pair. Only the
                // functions listed in FunctionWithParameter get the parameter match check below.
                if (FunctionWithParameter.Contains(SpDataProtocol.GetFunctionNumber(buffer, pos, stream.Length - pos)))
                {
                    // Plus 2 skips the DLE, STX pair. The copied bytes include the stuffed data,
                    // the DLE, ETX pair and the CRC.
                    var posSTX = SpDataProtocol.FindMarker(SpDataProtocol.STX, buffer, pos, stream.Length - pos) + 2;

                    var bytes = new byte[posDlEtx - posSTX];

                    Array.Copy(buffer, posSTX, bytes, 0, posDlEtx - posSTX);

                    bool isFinded = false;

                    if (SpDataProtocol.CheckExistBlock(bytes, 0, SpDataProtocol.DataError) == 0)
                    {
                        isFinded = true;
                    }
                    else if (SpDataProtocol.CheckExistBlock(bytes, 0, SpDataProtocol.DataBusy) == 0)
                    {
                        isFinded = true;
                    }
                    else if (SpDataProtocol.CheckExistBlock(bytes, 0, SpDataProtocol.DataErrorCrc) == 0)
                    {
                        isFinded = true;
                    }
                    else if (SpDataProtocol.CheckExistBlock(bytes, 0, SpDataProtocol.DataOk) == 0)
                    {
                        isFinded = true;
                    }

                    // A status reply (error, busy, CRC error, ok) is accepted for any request. Any
                    // other reply is read as text.
                    if (!isFinded)
                    {
                        if (equipRequest?.Task?.ReqParam != null)
                        {
                            // Keeps the text before the first FF and splits it on HT. The third
                            // field is taken as the parameter number.
                            string[] arr = System.Text.Encoding.UTF8.GetString(bytes).Split(((char)(SpDataProtocol.FF)))[0].Split(((char)(SpDataProtocol.HT)));

                            if (arr.Length >= 3 && int.TryParse(arr[2], out int paramNumber))
                            {
                                // A reply for a different parameter is not consumed and the stream
                                // is left untouched. The exceptions are a requested number of
                                // 65532 or more, or a reply number of 60, which are accepted as
                                // they are.
                                if (paramNumber != equipRequest.Task.ReqParam.ParamNumber
                                    && equipRequest.Task.ReqParam.ParamNumber < 65532 && paramNumber != 60)
                                {
                                    return requestInfo;
                                }
                            }
                        }
                    }
                }

                requestInfo.ReviewedBytes = posDlEtx;
                requestInfo.ResponseLink = new ResponseLink(pos, posDlEtx - pos);
                return requestInfo;
            }

            return requestInfo;
        }

        /// <summary>
        /// Parses a FuncInitResponse, and returns null for any other function or for fewer than 20
        /// data bytes. The fixed header takes bytes 0..19. An optional log area and typed blocks
        /// may follow.
        /// </summary>
        public static AssvSysInfo GetSysInfo(SpDataPackageInfo spDataPackage)
        {
            if (spDataPackage.Function != FuncInitResponse)
            {
                return null;
            }

            if (spDataPackage.Data == null || spDataPackage.Data.Length < 20)
            {
                return null;
            }

            var result = new AssvSysInfo();

            int idLenght = 0;

            // The ID is a zero-terminated string in the first 9 bytes. If there is no zero among
            // them, or the zero comes first, Id stays unset.
            for (int i = 0; i < 9; i++)
            {
                if (spDataPackage.Data[i] == 0)
                {
                    idLenght = i;
                    break;
                }
            }

            if (idLenght > 0)
            {
                result.Id = StringHelper.StringFromBytes(866, spDataPackage.Data, idLenght);
            }

            int pos = 9;

            AssvDateTime time = default(AssvDateTime);

            time.Minute = spDataPackage.Data[pos++];
            time.Hour = spDataPackage.Data[pos++];
            time.Day = spDataPackage.Data[pos++];
            time.Month = spDataPackage.Data[pos++];
            // The year is stored as an offset from 2000. For example, 24 gives 2024.
            time.Year = spDataPackage.Data[pos++] + 2000;

            result.Time = time;

            result.KernelVersion = spDataPackage.Data[pos++];
            result.DriverType = spDataPackage.Data[pos++];
            result.DriverVersion = spDataPackage.Data[pos++];
            result.ConnectReason = spDataPackage.Data[pos++];
            result.SwLogRowCount = spDataPackage.Data[pos++];
            result.SwLogFlagLenght = spDataPackage.Data[pos++];

            // Skips the log area when present: 8 bytes plus two bytes per flag plus 2. For
            // example, a flag length of 3 skips 8 + 6 + 2 = 16 bytes.
            if (result.SwLogRowCount != 0)
            {
                pos += 8;
                pos += result.SwLogFlagLenght * 2 + 2;
            }

            // Extend information

            if (spDataPackage.FunctionParams != null && spDataPackage.FunctionParams.Length > 0)
            {
                var funcParam = (AssvFuncInitParamEnum)spDataPackage.FunctionParams[0];

                if (funcParam.HasFlag(AssvFuncInitParamEnum.S) && pos < spDataPackage.Data.Length)
                {
                    var btDic = new Dictionary<AssvParamTypeEnum, byte[]>();

                    var types = VspCommonHelper.GetEnumValues<AssvParamTypeEnum>().Where(c => c != AssvParamTypeEnum.Reserv).ToHashSet();

                    // The typed blocks are laid out as type byte, length byte, then payload. At
                    // least two bytes must remain for a block header.
                    while (pos < spDataPackage.Data.Length - 1)
                    {
                        var type = (AssvParamTypeEnum)spDataPackage.Data[pos];
                        var blockLength = spDataPackage.Data[pos + 1];

                        // Unknown or Reserv types, and blocks that overrun the data, are skipped,
                        // but pos still advances by their declared length. A repeated type keeps
                        // the last block.
                        if (types.Contains(type) && (pos + 2 + blockLength) <= spDataPackage.Data.Length)
                        {
                            var arr = new byte[blockLength];
                            Array.Copy(spDataPackage.Data, pos + 2, arr, 0, blockLength);
                            btDic[type] = arr;
                        }

                        pos += 2 + blockLength;
                    }

                    if (btDic.Count > 0)
                    {
                        foreach (var item in btDic)
                        {
                            switch (item.Key)
                            {
                                case AssvParamTypeEnum.ProtocolVersion:
                                    {
                                        if (item.Value.Length >= 2)
                                        {
                                            result.ProtocolVersion = new Version(item.Value[0], item.Value[1]);
                                        }
                                    }
                                    break;

                                case AssvParamTypeEnum.DisableEquipControl:
                                    {
                                        if (item.Value.Length >= 1)
                                        {
                                            result.DisableEquipControl = item.Value[0] == 1;
                                        }
                                    }
                                    break;

                                case AssvParamTypeEnum.DeviceType:
                                    {
                                        if (item.Value.Length >= 2)
                                        {
                                            // Big-endian 16-bit value. For example, 01 02 gives
                                            // 258.
                                            result.DeviceType = (AssvDeviceTypeEnum)(((int)item.Value[0] << 8) + item.Value[1]);
                                        }
                                    }
                                    break;

                                case AssvParamTypeEnum.DeviceVersionName:
                                    {
                                        result.DeviceVersionName = System.Text.Encoding.GetEncoding(866).GetString(item.Value);
                                    }
                                    break;

                                case AssvParamTypeEnum.InfoFlags:
                                    {
                                        if (item.Value.Length >= 4)
                                        {
                                            // BitConverter uses the host byte order.
                                            result.InfoFlags = (AssvInfoFlagsEnum)BitConverter.ToInt32(item.Value, 0);
                                        }
                                    }
                                    break;

                                case AssvParamTypeEnum.ActiveSim:
                                    {
                                        if (item.Value.Length >= 1)
                                        {
                                            switch (item.Value[0])
                                            {
                                                case 1: result.ActiveSim = SimNumberEnum.Sim1; break;
                                                case 2: result.ActiveSim = SimNumberEnum.Sim2; break;

                                                default: result.ActiveSim = SimNumberEnum.Unknown; break;
                                            }
                                        }
                                    }
                                    break;

                                case AssvParamTypeEnum.SignalLevel:
                                    {
                                        if (item.Value.Length >= 1)
                                        {
                                            result.SignalLevel = item.Value[0];
                                        }
                                    }
                                    break;

                                case AssvParamTypeEnum.Measuremets:
                                    {
                                        if (item.Value.Length >= 1)
                                        {
                                            result.measureChanelCount = item.Value[0];
                                            result.Measurements = new List<AssvCounterChanel>();

                                            // Each channel takes 17 bytes after the count byte: an
                                            // integer start part, a float start fraction, an
                                            // integer current part, a float current fraction, and
                                            // a unit byte. For example, 2 channels need 1 + 34 =
                                            // 35 bytes. If the block is shorter, the list stays
                                            // empty.
                                            if (item.Value.Length >= 1 + (result.measureChanelCount * (4 + 4 + 4 + 4 + 1)))
                                            {
                                                for (int i = 0; i < result.measureChanelCount; i++)
                                                {
                                                    AssvCounterChanel measurement = new AssvCounterChanel
                                                    {
                                                        startValue = BitConverter.ToInt32(item.Value, 1 + (17 * i))
                                                        + (BitConverter.ToSingle(item.Value, 5 + (17 * i))),

                                                        currentValue = BitConverter.ToInt32(item.Value, 9 + (17 * i))
                                                        + (BitConverter.ToSingle(item.Value, 13 + (17 * i))),

                                                        measureUnit = item.Value[17 + (17 * i)]
                                                    };

                                                    result.Measurements.Add(measurement);
                                                }
                                            }
                                        }
                                    }
                                    break;

#if ASSV_DRIVER_TYPE_CODE
                                // The type number of the driver type block is stated nowhere.
                                case AssvParamTypeEnum.DriverTypeCode:
                                    {
                                        // Applies only when the header driver type byte was 250.
                                        // Type and version are then replaced by big-endian 16-bit
                                        // values from this block.
                                        if (result.DriverType == 250 && item.Value.Length >= 4)
                                        {
                                            result.DriverType = ((int)item.Value[0] << 8) + item.Value[1];
                                            result.DriverVersion = ((int)item.Value[2] << 8) + item.Value[3];
                                        }
                                    }
                                    break;
#endif
                            }
                        }
                    }
                }
            }

            // The DisableEquipControl flag in the function parameter forces true, even over a
            // typed block that set it to false, because this runs after the blocks.
            if (spDataPackage.FunctionParams != null && spDataPackage.FunctionParams.Length > 0)
            {
                var funcParam = (AssvFuncInitParamEnum)spDataPackage.FunctionParams[0];

                if (funcParam.HasFlag(AssvFuncInitParamEnum.DisableEquipControl))
                {
                    result.DisableEquipControl = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Parses only the fixed 20-byte header of the init data, with the same layout as above. It
        /// does not check the function.
        /// </summary>
        public static AssvSysInfo GetSysInfo(byte[] data)
        {
            if (data == null || data.Length < 20)
            {
                return null;
            }

            var result = new AssvSysInfo();

            int idLenght = 0;

            for (int i = 0; i < 9; i++)
            {
                if (data[i] == 0)
                {
                    idLenght = i;
                    break;
                }
            }

            if (idLenght > 0)
            {
                result.Id = StringHelper.StringFromBytes(866, data, idLenght);
            }

            int pos = 9;

            AssvDateTime time = default(AssvDateTime);

            time.Minute = data[pos++];
            time.Hour = data[pos++];
            time.Day = data[pos++];
            time.Month = data[pos++];
            time.Year = data[pos++] + 2000;

            result.Time = time;

            result.KernelVersion = data[pos++];
            result.DriverType = data[pos++];
            result.DriverVersion = data[pos++];
            result.ConnectReason = data[pos++];
            result.SwLogRowCount = data[pos++];
            result.SwLogFlagLenght = data[pos++];

            return result;
        }

        #region Protocol type identification

        /// <summary>
        /// Uses stream.Length rather than the length of the GetBuffer array, because the array can
        /// be longer than the written data. The frame must start with DLE, SOH and end with DLE,
        /// ETX followed by two CRC bytes.
        /// </summary>
        public static bool isSpDataProtocol(System.IO.MemoryStream stream)
        {
            var buffer = stream.GetBuffer();

            if (stream.Length < 13)
            {
                return false;
            }

            if (buffer[0] == SpDataProtocol.DLE && buffer[1] == SpDataProtocol.SOH &&
                buffer[stream.Length - 1 - 2 - 1] == SpDataProtocol.DLE &&
                buffer[stream.Length - 1 - 2] == SpDataProtocol.ETX)
            {
                return true;
            }

            return false;
        }

        #endregion Protocol type identification

        #endregion Function
    }
}
