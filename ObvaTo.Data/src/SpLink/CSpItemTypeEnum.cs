namespace ObvaTo.Data.SpLink
{
    /// <summary>
    /// Kind of an item of the web map (its number is sent as the item's "type" and in its key): a node (HtspGsm) or
    /// a measure point (MicroEkoSK). The repository states no numbers for them, so they take their order here.
    /// </summary>
    public enum CSpItemTypeEnum
    {
        HtspGsm,
        MicroEkoSK,
    }
}
