namespace ObvaTo.Win
{
    /// <summary>
    /// Коды особых папок оболочки Windows (те же числа, что у Environment.SpecialFolder).
    /// </summary>
    public enum CSIDL
    {
        CSIDL_COMMON_PROGRAMS = 0x0017,
        CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019,
    }
}
