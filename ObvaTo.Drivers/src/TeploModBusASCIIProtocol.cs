/*
 * Handles ModBus ASCII frames whose characters may arrive with the eighth bit set. Checks first
 * mask bytes to 7 bits and turn the text between ':' and CR LF back into raw bytes with
 * TeploModBusASCIIFrameToBytes; address and checksum are then tested on those raw bytes, the
 * checksum coming from the inherited GetSum. FindResponse locates the CR LF, validates the frame
 * with IsTeploModBusASCII and links the whole text frame. BytesToTeploModBusASCIIFrame builds the
 * outgoing text frame with the eighth bit set on every character.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол ModBus ASCII
    /// Расширенный для поддержки 7/8 бит
    /// </summary>
    public class TeploModBusASCIIProtocol : ModBusAsciiProtocol, IProtocolMerge
    {

        public TeploModBusASCIIProtocol() : base()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 1;
            StuffResponse.Before = 1;
            StuffResponse.After = 1;
        }

        /// <summary>
        /// The address is the first decoded byte; a frame that does not decode fails the check.
        /// </summary>
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            var raw = TeploModBusASCIIFrameToBytes(buffer);
            return raw != null && raw[0] == address;
        }

        /// <summary>
        /// The last decoded byte is the checksum over all the others as computed by the base
        /// GetSum; a null decode fails.
        /// </summary>
        public override bool CheckSum(ref byte[] buffer)
        {
            var raw = TeploModBusASCIIFrameToBytes(buffer);
            if (raw != null)
            {
                var sum = GetSum(ref raw, 0, raw.Length - 1);
                return sum.Length == 1 && sum[0] == raw[raw.Length - 1];
            }
            return false;
        }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            var result = new ResponseStreamInfo();

            //проверка минимальной длины 7битных cимволов
            if (stream.Length > 2)
            {
                // GetBuffer returns the whole backing array, which may extend past the received
                // data, so the CR LF match found in it is checked against stream.Length below.
                var StreamBuffer = stream.GetBuffer().Select(b => (byte)(b & 0x7F)).ToArray();//Маскируем бит 8

                //формат STATUS(1)+L/D(1)
                if (StreamBuffer[0] == 0x3A)
                {
                    //:error ends on CRLF (CarriageReturn+LineFeed) bytes cp866/oem866
                    byte[] ending = { 0x0D, 0x0A };
                    int? end = Protocol.PatternAt(StreamBuffer, ending).FirstOrDefault();
                    if (!end.HasValue)
                        return result;
                    // end + 2 is taken as the frame length, counting the CR LF, and it must lie
                    // within the bytes actually received.
                    if (stream.Length < end.Value + 2)
                        return result;

                    //Тест преобразования и контрольной суммы
                    if (!IsTeploModBusASCII(StreamBuffer, end.Value + 2))
                        return result;

                    var raw = TeploModBusASCIIFrameToBytes(StreamBuffer, end.Value + 2);
                    if (raw == null)
                        return result;

                    int length;
                    // Decoded byte 1 is the function code; with its high bit set it is an error
                    // reply and four raw bytes suffice, otherwise byte 2 plus 4 raw bytes are
                    // needed, e.g. byte 2 = 6 needs 10.
                    if ((raw[1] & 0x80) > 0)// если код ошибки
                        length = 4;//4 байта
                    else //иначе штатное поведение 
                        length = raw[1] < 0x80 ? raw[2] + 4 : 4;// полный запрос либо краткая форма, если ostab не поддерживается

                    if (raw.Length >= length)
                    {
                        // ReviewedBytes and the link count text characters of the frame, not
                        // decoded bytes.
                        result.ReviewedBytes = end.Value + 2;
                        result.ResponseLink = new ResponseLink(0, end.Value + 2);
                    }
                }
            }
            return result;
        }

        public static byte[] BytesToTeploModBusASCIIFrame(byte[] buffer)
        {
            // Sized for two hex characters per byte plus the leading ':' and the CR LF pair, e.g.
            // 3 bytes give 9 characters.
            var result = new byte[buffer.Length * 2 + 3];//символ начала : + коды терминации 0D0A

            //7 битные буквы/числа в соответствии с протоколом ModBus
            System.Collections.Generic.IEnumerable<byte> _buffer = buffer;
            var hexString = HexString.FromBytes(ref _buffer);
            var hexBytes = System.Text.Encoding.ASCII.GetBytes(hexString);

            result[0] = 0x3A;
            Array.Copy(hexBytes, 0, result, 1, hexBytes.Length);
            result[hexBytes.Length + 1] = 0x0D;
            result[hexBytes.Length + 2] = 0x0A;

            // Sets the eighth bit on every character, so ':' 0x3A goes out as 0xBA; the decoding
            // side masks it off again.
            return result.Select(b => (byte)(b | 0x80)).ToArray();//8 бит данных

        }

        public static byte[] TeploModBusASCIIFrameToBytes(byte[] frame)
        {
            return TeploModBusASCIIFrameToBytes(frame, frame.Length);
        }
        /// <summary>
        /// Masks to 7 bits, reads the first lenght characters as text, strips ':', CR, LF and NUL
        /// wherever they occur, and parses the rest as hex; a parse failure gives null.
        /// </summary>
        public static byte[] TeploModBusASCIIFrameToBytes(byte[] frame, int lenght)
        {
            //Маскируем бит 8 чтобы было 7бит
            var buf = frame.Select(b => (byte)(b & 0x7F)).ToArray();

            //Буквы попадают в диапазон 7-ми битных
            var _hexString = System.Text.Encoding.Default.GetString(buf, 0, lenght);

            //Чистим кодировку
            _hexString = _hexString.Replace(":", "");
            _hexString = _hexString.Replace("\r", "");
            _hexString = _hexString.Replace("\n", "");
            _hexString = _hexString.Replace("\0", "");

            try
            {
                return HexString.ToBytes(ref _hexString);
            }
            catch
            {
                return null;//Недопустимые символы
            }
        }


        /// <summary>
        /// Needs lenght of at least 2 and no more than frame.Length, since it copies that many
        /// bytes and reads the first and last two.
        /// </summary>
        public static Boolean IsTeploModBusASCII(byte[] frame, int lenght)
        {
            var buf = new byte[lenght];
            Array.Copy(frame, 0, buf, 0, lenght);

            var raw = buf.Select(b => (byte)(b & 0x7F)).ToArray();//Маскируем бит 8 чтобы было 7бит

            if (raw[0] == 0x3A && raw[lenght - 2] == 0x0D && raw[lenght - 1] == 0x0A)
            {
                // The instance is created only to reach the instance CheckSum from this static
                // method; CheckSum decodes the masked frame again.
                var tmkProtocol = new TeploModBusASCIIProtocol();
                if (tmkProtocol.CheckSum(ref raw))
                    return true;
            }
            return false;
        }

        public static Boolean IsTeploModBusASCII(byte[] frame)
        {
            return (IsTeploModBusASCII(frame, frame.Length));
        }

    }
}
