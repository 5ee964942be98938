/*
 * Holds the outcome of reading a Guardant dongle: either an error code alone, or the found key's
 * serial number, a type derived from its model code, and its raw SP4 and SP3 byte arrays. The two
 * constructors are separate paths, each leaving the other's properties at their defaults. The four
 * presence flags are set by neither constructor and stay writable from outside the class.
 */
using ObvaTo.Services.Remote.Spl;
using Guardant;

namespace ObvaTo.Guardant
{
    /// <summary>
    /// Guardant 章数据
    /// </summary>
    internal sealed class ReadFromKeyResult
    {
        /// <summary>
        /// 存储错误代码
        /// </summary>
        internal GrdE Error { get; private set; }
        internal string ErrorMessage { get; private set; }
        /// <summary>
        /// 硬件锁类型
        /// </summary>
        internal DongleTypeEnum DongleType { get; private set; }
        /// <summary>
        /// 硬件锁序列码
        /// </summary>
        internal uint DongleSerialNumber { get; private set; }
        /// <summary>
        /// SP4加密头信息
        /// </summary>
        internal byte[] Sp4Header { get; private set; }
        /// <summary>
        /// SP4数据1
        /// </summary>
        internal byte[] Sp4Data1 { get; private set; }
        /// <summary>
        /// SP4数据2
        /// </summary>
        internal byte[] Sp4Data2 { get; private set; }
        /// <summary>
        /// SP3数据
        /// </summary>
        internal byte[] Sp3Data { get; private set; }
        /// <summary>
        /// 是否存在任意加密锁
        /// </summary>
        internal bool ExistAnyDongle { get; set; }
        /// <summary>
        /// 是否存在登录锁
        /// </summary>
        internal bool ExistLogin { get; set; }
        /// <summary>
        /// 返回用户加密锁SP3等级
        /// </summary>
        internal int ExistSp3Level { get; set; }
        /// <summary>
        /// 返回用户加密锁SP4等级
        /// </summary>
        internal int ExistSp4Level { get; set; }

        /// <summary>
        /// Error-only path: every byte array stays null and DongleSerialNumber stays 0, so check
        /// Error before reading key data.
        /// </summary>
        internal ReadFromKeyResult(GrdE error)
        {
            Error = error;
        }
        internal ReadFromKeyResult(FindInfo findInfo, byte[] sp4Header, byte[] sp4Data1, byte[] sp4Data2, byte[] dataSp3)
        {
            DongleSerialNumber = findInfo.dwID;
            // Model code 0x1 maps to Local, 0x4 to Net and 0x7 to Vendor. Any other code, such as
            // 0x2, falls through to Unknown.
            switch (findInfo.dwModel)
            {
                case 0x1:
                    DongleType = DongleTypeEnum.Local;
                    break;
                case 0x4:
                    DongleType = DongleTypeEnum.Net;
                    break;
                case 0x7:
                    DongleType = DongleTypeEnum.Vendor;
                    break;
                default:
                    DongleType = DongleTypeEnum.Unknown;
                    break;
            }
            // The arrays are stored by reference, not copied, so later changes to the caller's
            // arrays show through these properties.
            Sp4Header = sp4Header;
            Sp4Data1 = sp4Data1;
            Sp4Data2 = sp4Data2;
            Sp3Data = dataSp3;
        }
    }
}
