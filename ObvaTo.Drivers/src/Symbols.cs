namespace ObvaTo.Drivers
{
    /// <summary>
    /// Separators of the driver answer text: each field is "\t" + value + TABLE_NEXT_FIELD, as
    /// DriverHelper.SetFrames writes it.
    /// </summary>
    public static class Symbols
    {
        public const char TABLE_NEXT_FIELD = '\f';
    }
}
