/*
 * Converts between Teleofis messages and wire bytes. encode lays out version, action, a command of
 * one byte (WRX) or two little-endian bytes (OFFICEGATE), the payload length and the payload,
 * appends a CRC16 low byte first, stuffs the result and wraps it in C0 … C2. decode runs the
 * reverse: unstuff also drops every C0 and C2, the last two bytes are checked as the CRC over the
 * rest, and the header is parsed by version. A null return means the bytes did not form a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Drivers
{
    public class TeleofisProtocolMessageCoder
    {
        /// <summary>
        /// Декодируем массив байт в сообщение
        /// </summary>
        /// <param name="rawData">Массив байт, очищенный от старт/конец байт и размноженных байт</param>
        /// <returns>Возвращаем сообщение или null, если неверный формат</returns>
        public static TeleofisProtocolMessage decode(List<byte> rawData)
        {
            TeleofisProtocolMessage result = null;
            // Разимаем массив байт
            List<byte> unstuffedData = unstuff(rawData);
            // Проверяем на минимальный размер
            if (unstuffedData.Count >= 2)
            {
                // Извлекаем CRC
                int crc_ = ((unstuffedData[unstuffedData.Count - 1] & 0xFF) << 8) | (unstuffedData[unstuffedData.Count - 2] & 0xFF);
                // Вычисляем CRC без конечных байт
                unstuffedData = unstuffedData.GetRange(0, unstuffedData.Count - 2);
                // The CRC covers everything before the two trailing bytes, which hold it low byte
                // first, e.g. trailing 0x34 0x12 is read as 0x1234.
                int crc = TeleofisCrc.crc16Block(unstuffedData, 0, unstuffedData.Count);
                // Проверяем CRC
                if (crc_ == crc && unstuffedData.Count >= 2)
                {
                    // Создаем результирующее сообщение
                    result = new TeleofisProtocolMessage();
                    // Начинаем парсить согласно версии протокола
                    result.setProtocolVersion(unstuffedData[0]);
                    // An unknown version still yields a message, with command 0 and the data set
                    // to the whole remaining buffer, version and action bytes included.
                    result.setAction(unstuffedData[1]);
                    switch (result.getProtocolVersion())
                    {
                        case TeleofisProtocolVersionCode.WRX:
                            // The WRX header needs four bytes; a shorter body returns null even
                            // when the CRC matched.
                            if (unstuffedData.Count < 4)
                            {
                                return null;
                            }
                            result.setCommand(unstuffedData[2]);
                            // WRX header is version, action, command, length; byte 3 (the length)
                            // is skipped and not checked against the payload.
                            unstuffedData = unstuffedData.GetRange(4, unstuffedData.Count - 4);
                            break;
                        case TeleofisProtocolVersionCode.OFFICEGATE:
                            if (unstuffedData.Count < 5)
                            {
                                return null;
                            }
                            // The OFFICEGATE command is 16-bit little-endian in bytes 2 and 3, and
                            // byte 4 (the length) is skipped as in the WRX case.
                            int command = ((unstuffedData[3] & 0xFF) << 8) | (unstuffedData[2] & 0xFF);
                            result.setCommand(command);
                            unstuffedData = unstuffedData.GetRange(5, unstuffedData.Count - 5);
                            break;
                    }
                    result.setData(unstuffedData.ToArray());
                }
            }
            return result;
        }

        /// <summary>
        /// Кодируем сообщение в массив байт и добавляем к нему CRC
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <returns>Массив байт</returns>
        public static byte[] encode(TeleofisProtocolMessage message)
        {
            // The byte order here must mirror what decode parses: version, action, command,
            // length, data.
            List<byte> result = new List<byte>();
            byte protocolVersion = message.getProtocolVersion();
            result.Add(message.getProtocolVersion());
            result.Add(message.getAction());
            switch (protocolVersion)
            {
                case TeleofisProtocolVersionCode.WRX:
                    result.Add((byte)(message.getCommand() & 0xFF));
                    break;
                case TeleofisProtocolVersionCode.OFFICEGATE:
                    result.Add((byte)(message.getCommand() & 0xFF));
                    result.Add((byte)((message.getCommand() >> 8) & 0xFF));
                    break;
            }
            // The length byte is the payload length modulo 256; a null payload writes 0 here, and
            // the loop below then throws NullReferenceException.
            result.Add(message.getDataLength());
            foreach (byte data in message.getData())
            {
                result.Add(data);
            }
            // The CRC is computed before stuffing, so decode, which unstuffs first, checks it over
            // the same bytes.
            int crc = TeleofisCrc.crc16Block(result, 0, result.Count);
            result.Add((byte)(crc & 0xFF));
            result.Add((byte)((crc >> 8) & 0xFF));
            result = stuff(result);
            // Framing bytes are added after stuffing, so they are the only unescaped C0 and C2 in
            // the output.
            result.Insert(0, 0xC0);
            result.Add(0xC2);
            return result.ToArray();
        }


        /// <summary>
        /// List form of stuffing: C0 and C2 become C4 followed by the byte plus one (C1, C3), and
        /// C4 becomes C4 C4.
        /// </summary>
        private static List<byte> stuff(List<byte> data)
        {
            List<byte> buf = new List<byte>();
            foreach (byte b in data)
            {
                if (b == TeleofisProtocolByteStuffing.START || b == TeleofisProtocolByteStuffing.END)
                {
                    buf.Add(TeleofisProtocolByteStuffing.STUFF);
                    buf.Add((byte)(b + 1));
                }
                else if (b == TeleofisProtocolByteStuffing.STUFF)
                {
                    buf.Add(TeleofisProtocolByteStuffing.STUFF);
                    buf.Add(b);
                }
                else
                {
                    buf.Add(b);
                }
            }
            return buf;
        }

        /// <summary>
        /// Drops every C0 and C2 anywhere in the input, then resolves escapes: after C4, a second
        /// C4 stays C4 and any other byte is decremented, so C4 C1 gives C0 and C4 C3 gives C2.
        /// </summary>
        private static List<byte> unstuff(List<byte> data)
        {
            List<byte> buf = new List<byte>();
            // True while the previous byte was an unconsumed C4; a C4 at the very end is dropped.
            bool substitute = false;
            foreach (byte b in data)
            {
                switch (b)
                {
                    case TeleofisProtocolByteStuffing.START: //Стартовый байт
                        break;
                    case TeleofisProtocolByteStuffing.END:    //Конечный байт
                        break;
                    default:
                        if (substitute == true)
                        {
                            byte b_ = b;
                            if (b != TeleofisProtocolByteStuffing.STUFF) //Предшественник комманда STUFF b - 1
                            {
                                b_--;
                            }
                            buf.Add(b_);
                            substitute = false;
                        }
                        else if (b == TeleofisProtocolByteStuffing.STUFF)
                        {
                            substitute = true;
                        }
                        else
                        {
                            buf.Add(b);
                        }
                        break;
                }
            }
            return buf;
        }
    }
}
