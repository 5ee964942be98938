/*
 * Packs request bytes into a TFTP read-request packet (opcode 1) whose file name is '=' followed
 * by the request written as hex text without spaces, with transfer mode octet.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObvaTo.Drivers
{
    public class TftpProtocol
    {

        public static byte[] Pack(byte[] requestData)
        {
            IEnumerable<byte> _requestData = requestData;
            bool withSpaces = false;
            string hex = HexString.FromBytes(ref _requestData, ref withSpaces);
            Byte[] asciiHex = System.Text.Encoding.ASCII.GetBytes(hex);

            int i = 0;
            // Ten extra bytes: two opcode bytes, '=', the NUL after the name, the five letters of
            // octet and its NUL; e.g. 3 request bytes give 6 hex characters and a 16-byte packet.
            byte[] data = new byte[asciiHex.Length + 10];
            data[i++] = 0x00;
            data[i++] = 0x01;
            data[i++] = (byte)'=';
            Array.Copy(asciiHex, 0, data, i, asciiHex.Length);
            i += asciiHex.Length;
            data[i++] = 0;
            data[i++] = (byte)'o';
            data[i++] = (byte)'c';
            data[i++] = (byte)'t';
            data[i++] = (byte)'e';
            data[i++] = (byte)'t';
            data[i++] = 0;
            return data;
        }
    }
}
