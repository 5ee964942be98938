using System;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Типы данных драйвера
    /// </summary>
    public enum Sp3DriverDataTypeEnum
    {
        //Сначала код типа, далее ):

        t0_Unknown = 0,     //UNKNOWN)
        /// <summary>
        /// Values are explicit codes, so members can be reordered without changing any code.
        /// </summary>
        t1_DWORD = 1,       //  INT)
        t2_FLOAT = 2,       //FLOAT)
        t3_BYTE = 3,        // BYTE)

        t4_SByte = 4,       //    SByte)
        t5_UShort = 5,      //   UShort)
        t6_Short = 6,       //    Short)
        t7_String = 7,      //   String)
        t8_Double = 8,      //   Double)
        /// <summary>
        /// Eight-byte raw value, kept separate from Double and from the signed 32-bit integer code
        /// 10.
        /// </summary>
        t9_8BYTES = 9,      //   8BYTES)
        t10_INT32 = 10,      //   32Bit Signed Integer [INT32])
    }

}
