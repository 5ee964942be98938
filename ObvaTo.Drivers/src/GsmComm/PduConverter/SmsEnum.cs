/*
 * Numbered message-type, validity-period-format and status-category enums; ValidityPeriodFormat is
 * declared out of order, so Enhanced is 3 and Absolute 2.
 */
namespace GsmComm.PduConverter;

public enum OutgoingMessageType {
    SmsSubmit = 0,
    SmsCommand = 1,
    SmsDeliverReport = 2,
}

public enum IncomingMessageType {
    SmsDeliver = 0,

    SmsStatusReport = 1,
    SmsSubmitReport = 2,
}

public enum ValidityPeriodFormat {
    Unspecified = 0,

    Relative = 1,

    Enhanced = 3,

    Absolute = 2,
}

public enum StatusCategory {
    Success = 0,
    TemporaryErrorWithRetry = 1,
    PermanentError = 2,
    TemporaryErrorNoRetry = 3,
    Reserved = 4,
}
