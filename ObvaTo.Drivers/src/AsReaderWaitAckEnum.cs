/*
 * Three wait modes: none, the next line, or a modem response.
 */
namespace ObvaTo.Drivers;

public enum AsReaderWaitAckEnum {
    None,
    NextLine,
    ModemResponse,
}
