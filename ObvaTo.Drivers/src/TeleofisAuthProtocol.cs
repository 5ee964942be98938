/*
 * Recognises and builds the Teleofis modem authorisation exchange. Incoming bytes are copied out
 * of a MemoryStream and passed to TeleofisProtocolMessageCoder.decode; a non-null message means
 * the packet is recognised, and decode here further unpacks an auth counter, channel type and IMEI
 * into TeleofisSysInfo. The outgoing request and acknowledgement are WRX messages with action 6
 * and a 20-byte zero payload, encoded with CRC, stuffing and C0/C2 framing by the coder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class TeleofisAuthProtocol
    {

        public static bool isTeleofisAuthProtocol(System.IO.MemoryStream stream)
        {
            byte[] bufferBytes = stream.GetBuffer();
            // Формирем массив пакета
            List<byte> rawData = new List<byte>();
            // GetBuffer exposes the whole backing array, which can be longer than the written
            // data, so only the first stream.Length bytes are copied; the stream Position is
            // neither used nor moved.
            for (int i = 0; i < stream.Length; i++)
            {
                rawData.Add(bufferBytes[i]);
            }
            //Пробуем вычитать сообщение пакета протокола WRX/OFFICE GATE
            TeleofisProtocolMessage message = TeleofisProtocolMessageCoder.decode(rawData);
            if (message != null)
            {
                return true;
            }
            return false;//Протокол не распознан
        }



        /**
        * Запрос авторизации
        */
        public static byte[] authRequest()
        {
            // Action 6 with command 0 under WRX; the 20 zero bytes are the payload, and the coder
            // adds the length byte, CRC and framing.
            TeleofisProtocolMessage message = new TeleofisProtocolMessage();
            message.setAction(6);
            message.setCommand(0);
            message.setProtocolVersion(TeleofisProtocolVersionCode.WRX); // WRX version
            message.setData(new byte[20]);
            return TeleofisProtocolMessageCoder.encode(message);
        }

        /**
        * Подтверждение авторизации
        */
        public static byte[] authOkResponse()
        {
            // Same layout as authRequest, differing only in command 1.
            TeleofisProtocolMessage message = new TeleofisProtocolMessage();
            message.setAction(6);
            message.setCommand(1);
            message.setProtocolVersion(TeleofisProtocolVersionCode.WRX); // WRX version
            message.setData(new byte[20]);
            return TeleofisProtocolMessageCoder.encode(message);
        }

        /**
         * Отказ авторизации
         */
        public static byte[] authErrorResponse()
        {
            // Callers get null rather than bytes, so a refusal produces nothing to send.
            return null;//Нет кода ошибки
        }




        public static TeleofisSysInfo decode(System.IO.MemoryStream stream)
        {
            byte[] bufferBytes = stream.GetBuffer();
            // Формирем массив пакета
            List<byte> rawData = new List<byte>();
            for (int i = 0; i < stream.Length; i++)
            {
                rawData.Add(bufferBytes[i]);
            }
            //Пробуем вычитать сообщение пакета протокола WRX/OFFICE GATE
            TeleofisProtocolMessage message = TeleofisProtocolMessageCoder.decode(rawData);
            if (message != null)
            {
                TeleofisSysInfo result = new TeleofisSysInfo();
                //Распаковка ответа 0x01 Подтверждение авторизации
                byte[] data = message.getData();
                // Fields are read only when the payload has at least 63 bytes; a shorter payload
                // still returns a TeleofisSysInfo, with nothing set, rather than null.
                if (data.Length > 62)
                {
                    result.setAuthCounter(data[0]);
                    // Byte 62 selects the channel: zero means GSM, any other value LAN.
                    if (data[62] == 0x00)
                    {
                        result.setChannelType(WRXChannelType.GSM);
                    }
                    else
                    {
                        result.setChannelType(WRXChannelType.LAN);
                    }
                    // Payload bytes 1 to 15 hold the IMEI as text, decoded with the platform
                    // default encoding.
                    byte[] imei_block = new byte[15];
                    Array.Copy(data, 1, imei_block, 0, 15);
                    string imei = Encoding.Default.GetString(imei_block);
                    result.setImei(imei);
                }
                return result;
            }
            return null;//Протокол не распознан
        }
    }
}
