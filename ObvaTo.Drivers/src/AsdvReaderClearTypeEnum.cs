/*
 * Clear policy values with fixed numbers: automatic 0, always 1, never 2.
 */
namespace ObvaTo.Drivers;

public enum AsdvReaderClearTypeEnum {
    Auto = 0,
    AlwaysClear = 1,
    DontClear = 2,
}
