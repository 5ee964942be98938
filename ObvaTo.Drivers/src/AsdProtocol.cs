namespace ObvaTo.Drivers
{
    /// <summary>
    /// Текстовый обмен с адаптером: строка ответа заканчивается символом, который AsReader.OpenPort задает порту как NewLine ("\r")
    /// </summary>
    public static class AsdProtocol
    {
        public const byte End = (byte)'\r';
    }
}
