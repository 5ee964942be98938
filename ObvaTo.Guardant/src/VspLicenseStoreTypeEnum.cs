/*
 * Lists the kinds of license store: unknown, a key, or a file.
 */
using DevExpress.Xpo;

namespace ObvaTo.Guardant {
    #region Enums
    public enum VspLicenseStoreTypeEnum
    {
        /// <summary>
        /// As the first member, Unknown is 0 and so the default value.
        /// </summary>
        Unknown,
        Key,
        File
    }
    #endregion
}
