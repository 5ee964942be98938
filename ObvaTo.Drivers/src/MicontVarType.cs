/*
 * Variable types: Float is 0 and UInt32 is implicitly 1.
 */
namespace ObvaTo.Drivers;

public enum MicontVarType {
    Float = 0,
    UInt32
}
