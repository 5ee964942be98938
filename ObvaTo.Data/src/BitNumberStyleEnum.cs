namespace ObvaTo.Data
{
    public enum BitNumberStyleEnum
    {
        /// <summary>
        /// Members rely on implicit values 0 to 3, so their order is part of the stored or compared
        /// value.
        /// </summary>
        BitNumber,
        BitNumberPlusOne,
        IntegerNumberHEX2,
        IntegerNumberHEX4,
        // Members used by other parts
        Binary = 4, Dec,
    }
}
