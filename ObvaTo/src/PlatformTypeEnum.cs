namespace ObvaTo
{
  /// <summary>
  /// Разрядность платформы; Unknown (None, Any, Auto) - не выбрана, берется разрядность процесса.
  /// </summary>
  public enum PlatformTypeEnum
  {
    Unknown = 0,
    None = Unknown,
    Any = Unknown,
    Auto = Unknown,
    x86 = 1,
    x32 = x86,
    X86 = x86,
    X32 = x86,
    Bit32 = x86,
    x64 = 2,
    X64 = x64,
    Bit64 = x64,
  }
}
