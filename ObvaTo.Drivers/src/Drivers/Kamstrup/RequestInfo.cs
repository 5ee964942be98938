/*
 * Prepares an ASCII request and derives the expected reply length and timeout from its line
 * layout.
 */
using System;
using System.Text;

namespace ObvaTo.Drivers.Drivers.Kamstrup;

public class RequestInfo {
    private const int TIMEOUT_OF_ONE_LINE = 6000;

    public string ReqString { get; }

    public byte[] Request { get; }
    public int BytesInLine { get; }
    public int AddictiveBytes { get; }
    public int ResponseStringLength { get; }

    public int ResponseTimeout { get; }

    public RequestInfo(string reqString, int bytesInLine, int linesCount, int addictiveBytes = 0) {
        ReqString = reqString ?? throw new ArgumentNullException(nameof(reqString));
        BytesInLine = bytesInLine;
        AddictiveBytes = addictiveBytes;
        // Each line counts two bytes beyond bytesInLine, and bytesInLine must be nonzero since it
        // divides: 32 bytes, 4 lines and 10 extra give 146, and a timeout of (4 + 0) × 6000.
        ResponseStringLength = (bytesInLine + 2) * linesCount + addictiveBytes;
        ResponseTimeout = (linesCount + addictiveBytes / bytesInLine) * TIMEOUT_OF_ONE_LINE;
        Request = Encoding.ASCII.GetBytes(reqString);
    }
}
