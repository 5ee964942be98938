/*
 * Small interfaces that let shared code handle different data objects through one shape: most pair
 * a read-only integer Id with a settable reference to one related Db object, and the node and
 * balance group ones also carry an integer SubGroup.
 */
using DevExpress.Xpo;
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Id and RowVersion are both read-only here, so this view can report an object's identity and
    /// row version but not change them.
    /// </summary>
    public interface IObjectVersionProvider
    {
        int Id { get; }
        int RowVersion { get; }
    }

    /// <summary>
    /// Unlike the Id members of the other interfaces, this Id has a setter.
    /// </summary>
    public interface IIdProvider
    {
        int Id { get; set; }
    }

    public interface IObjectCustomProperty
    {
        DbCustomProperty CustomPropertyId { get; set; }
        DbCustomPropertyValue CustomPropertyValueId { get; set; }
        string Value { get; set; }
    }

    public interface INameProvider
    {
        string Name { get; }
    }

    public interface IObjectEquip
    {
        int Id { get; }
        DbEquip EquipId { get; set; }
    }

    public interface IObjectEquipList
    {
        int Id { get; }
        DbEquipList EquipListId { get; set; }
    }

    public interface IObjectMeasureScheme
    {
        int Id { get; }
        DbMeasureScheme MeasureSchemeId { get; set; }
    }

    public interface IObjectMeasureSchemeGroup
    {
        int Id { get; }
        DbMeasureSchemeGroup MeasureSchemeGroupId { get; set; }
    }

    public interface IObjectMeasureSchemeList
    {
        int Id { get; }
        DbMeasureSchemeList MeasureSchemeListId { get; set; }
    }

    public interface IObjectNode
    {
        int Id { get; }
        DbNode NodeId { get; set; }
        int SubGroup { get; set; }
    }

    public interface IObjectBalanceGroup
    {
        int Id { get; }
        DbBalanceGroup BalanceGroupId { get; set; }
        int SubGroup { get; set; }
    }

    /// <summary>
    /// The editing user and the UTC edit time can be written while MeasureSchemeId is only read;
    /// TimeLastEditUtc is nullable, so it can hold no time at all.
    /// </summary>
    public interface IJournalDbItemTypeProvider
    {
        DbUser UserIdLastEdit { get; set; }
        DateTime? TimeLastEditUtc { get; set; }

        DbMeasureScheme MeasureSchemeId { get; }
    }
}
