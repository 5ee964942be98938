/*
 * Holds a timestamp as single bytes for hour, day, month and year.
 */
namespace ObvaTo.Drivers;

public struct AsdvDateTime {
    public byte Hour;
    public byte Day;
    public byte Month;
    public byte Year;
}
