namespace ObvaTo.Drivers;

/// <summary>
/// Unknown is -1, so an unset value (0) reads as Ok, not Unknown.
/// </summary>
public enum SpDataErrorEnum {
    Unknown = -1,
    Ok=0,
    Error=1,
    Busy=2,
    ErrorCrc=3,
    // Members used by the transport service (the adapter's authorisation errors); SpDataProtocol has no reply block for them
    UnknownERA,
    InvalidLogPass
}
