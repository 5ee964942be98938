namespace ObvaTo.Data
{
    public enum BusAddressTypeEnum
    {
        /// <summary>
        /// Unknown is 0, the default for an unset field.
        /// </summary>
        Unknown = 0,
        BusAddress,
        NetworkId,
        // Members used by other parts
        Int = BusAddress, None = 4, NotAvailable, Numeric = BusAddress, Text = 7,
    }
}
