namespace ObvaTo.Services.WebService
{
    // Kinds of items as the web client's lists and trees receive them (sent as numbers).

    public enum TreeItemTypeEnum
    {
        SetView,
        Equip,
    }

    public enum DxTreeListNodeType
    {
        Node,
        Equip,
        Point,
    }

    public enum StatusTreeNodeType
    {
        Equip,
    }

    public enum ObjectTypeEnum
    {
        Equip,
    }

    public enum ListTypeEnum
    {
        Point,
    }

    public enum SpDefObjectTypeEnum
    {
        MeasureScheme,
    }

    public enum SubEntityEnum
    {
        EquipTypeParam,
    }

    /// <summary>
    /// Column of the poll rows of a set that a sort applies to.
    /// </summary>
    public enum EquipSetSortTypeEnum
    {
        Time,
    }

    public enum ReportTaskErrorEnum
    {
        None,
    }

    /// <summary>
    /// System type of a measure scheme as the web client receives it (the number of SchemeSystemTypeEnum).
    /// </summary>
    public enum SchemeTypeExtendEnum
    {
    }
}
