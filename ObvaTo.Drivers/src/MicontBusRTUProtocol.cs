using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class MicontBusRTUProtocol : ModBusRTUProtocol, IProtocolMerge
    {
        /// <summary>
        /// Command codes match the low nibble of the function byte that FindResponse reads.
        /// </summary>
        public const byte NETCMD_GETSIZE = 0x01;     // Узнать размер блока слов
        public const byte NETCMD_GETBUF_B = 0x02;     // Считать блок байтов
        public const byte NETCMD_GETBUF = 0x03;     // Считать блок Слов
        public const byte NETCMD_PUTBUF_B = 0x04;     // Записать блок байтов
        public const byte NETCMD_PUTBUF = 0x05;     // Записать блок Слов

        public const byte MIC_J_REI_RECORD_TYPE_MASK = 0x60;
        public const byte MIC_J_REI_RECORD_TYPE_OLD = 0x00; // старая запись
        public const byte MIC_J_REI_RECORD_TYPE_EXT = 0x20; // запись с расширенной информацией
        public const byte MIC_J_REI_RECORD_TYPE_EXT_RECNO = 0x40; // запись с расширенной информацией и номером
        public const byte MIC_J_REI_RECORD_TYPE_EXT_RSRVD = 0x60; // запись с расширенной информацией и номером(резерв)
        public const byte MIC_J_REI_BAD_RECORD = 0x80; // плохая запись

        public const byte MIC_J_RSM_NORMAL = 0x00; // запущен из основной программы

        public MicontBusRTUProtocol() : base()
        {
            // One framing byte before and two after are stuffed for requests and responses.
            StuffRequest.Before = 1;
            StuffRequest.After = 2;
            StuffResponse.Before = 1;
            StuffResponse.After = 2;
        }

        /// <summary>
        /// Проверка соответствия функции в запросе и в ответе
        /// </summary>
        /// <param name="equipRequest"></param>
        /// <returns></returns>
        protected override ErrorEnum OnCheckResponse(ref EquipRequest equipRequest)
        {
            // Function codes are compared only when the request has at least 6 bytes and the
            // response more than 5.
            if (equipRequest.RequestData?.Length >= 6)
            {
                if (equipRequest.ResponseData?.Length > 5)
                {
                    return equipRequest.RequestData[1] == (byte)(equipRequest.ResponseData[1] & 0x0F)
                        ? ErrorEnum.Ok
                        : ErrorEnum.InvalidResponseFunctionCode;
                    // проверка номера функции в пакете запроса с номером функции в пакете ответа
                }
            }

            return base.OnCheckResponse(ref equipRequest);
        }

        /// <summary>
        /// Поиск ответа на запрос в потоке stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="equipRequest"></param>
        /// <returns></returns>
        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            // Запрос состоит минимум из 6 байт
            if (stream.Length >= 6)
            {
                byte[] buffer = stream.GetBuffer();
                int length = 0;

                // With buffer[1] holding the function, a high nibble above 1 gives a fixed 6-byte
                // reply.
                if (buffer[1] >> 4 > 1)
                {
                    length = 6;
                }
                else
                {
                    int function = buffer[1] & 0x0F;
                    if (function == 0x01)
                    {
                        length = 10;
                    }
                    else
                    {
                        // The count is read little-endian from bytes 4..5; each expected length is
                        // one more than in the ASCII variant.
                        byte[] countBytes = new byte[2];
                        Array.Copy(buffer, 4, countBytes, 0, 2);
                        int count = BitConverter.ToUInt16(countBytes, 0);
                        switch (function)
                        {
                            case 0x02:
                                length = count + 8;
                                break;
                            case 0x03:
                                length = count + 12;
                                break;
                            case 0x04:
                                length = 8;
                                break;
                            case 0x05:
                                length = 12;
                                break;
                            default:
                                break;
                        }
                    }
                }
 
                // An unknown function leaves length at 0, so any 6 or more bytes are accepted.
                if (stream.Length >= length)
                {
                    // The whole stream is claimed, so nothing is separated out when bytes after
                    // the reply are present.
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
            
            return info;
        }
    }
}
