/*
 * Package states; KamstrupArchiveHelper counts only Filled packages for offsets and lookup.
 */
namespace ObvaTo.Drivers;

public enum KamstrupArchivePackageStatus {
    Empty,
    Filling,
    Filled
}
