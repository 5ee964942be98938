namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Строки драйверов СП3: значение ответа обрамляется табуляцией и символом конца поля (как "\tКодСобытия\f" в Sp3Driver_Ursv020)
    /// </summary>
    internal static class Resources
    {
        internal const string Delimiter = "\f";
    }
}
