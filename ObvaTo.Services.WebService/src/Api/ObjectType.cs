namespace ObvaTo.Api
{
    /// <summary>
    /// Kind of an object a report task is made for (sent to the web client as its number).
    /// </summary>
    public enum ObjectType
    {
        Equip,
        EquipList,
        MeasureScheme,
        MeasureSchemeList,
        User,
    }
}
