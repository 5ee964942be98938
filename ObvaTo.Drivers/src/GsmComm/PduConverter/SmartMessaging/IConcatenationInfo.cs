/*
 * Read-only part number, shared reference and total count of concatenated messages.
 */
namespace GsmComm.PduConverter.SmartMessaging;

public interface IConcatenationInfo {
    byte CurrentNumber { get; }

    ushort ReferenceNumber { get; }

    byte TotalMessages { get; }
}
