using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class PulsarGPRSProtocol
{
    /// <summary>
    /// Returns an adapter identifier made from the whole reply as text, or null when the reply is
    /// empty or holds only whitespace and NUL characters.
    /// </summary>
    public static PulsarGPRSSysInfo decode(System.IO.MemoryStream stream)
    {
        // Only the reply's own bytes (up to Length) are decoded; the trim removes zero padding.
        var str = System.Text.Encoding.GetEncoding(1251).GetString(stream.GetBuffer(), 0, (int)stream.Length).Trim('\0');
        PulsarGPRSSysInfo result = null;
        if ((stream.Length > 0) && !str.IsNullOrWhiteSpace())
        {
            result = new PulsarGPRSSysInfo()
            {
                AdapterId = str,
            };
        }

        return result;
    }
}
