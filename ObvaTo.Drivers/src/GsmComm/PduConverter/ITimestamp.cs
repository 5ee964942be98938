/*
 * Interface for any object that can supply an SmsTimestamp value.
 */
namespace GsmComm.PduConverter;

public interface ITimestamp {
    SmsTimestamp GetTimestamp();
}
