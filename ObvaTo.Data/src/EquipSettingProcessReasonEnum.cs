namespace ObvaTo.Data
{
    /// <summary>
    /// The type name differs from its file name; the values mirror EquipSettingsResponseSourceEnum,
    /// with 0 for direct and 1 for via adapter.
    /// </summary>
    public enum EquipSettingProcessReasonEnum
    {
        DirectExchange = 0,
        ViaAdapter = 1,

        // codes used by other parts that the catalogue does not register
        ArchiveBegin = 2,
        ArchiveBeginAsdv,
        CheckEquip,
        ConnectToEquip,
        EquipGetSettings,
        Get,
        Poll,
        PollData,
        Read,
        RefreshAll,
        SendData,
        SettingsCorrect,
        Receive,
    }
}
