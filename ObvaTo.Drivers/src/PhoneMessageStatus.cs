/*
 * Four message states plus All, numbered implicitly from 0 to 4.
 */
namespace ObvaTo.Drivers;

public enum PhoneMessageStatus {
    ReceivedUnread,
    ReceivedRead,
    StoredUnsent,
    StoredSent,
    All
}
