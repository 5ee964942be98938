/*
 * Wraps a measure scheme list and its items for editing, and writes them back through an XPO
 * session. WrapMeasureSchemeList loads its item rows once into a set of WrapMeasureSchemeListItem
 * objects. Each item copies display fields from its measure scheme into read-only properties.
 * SaveData on the list saves the list row first and then each item, so every item can point at the
 * list's persisted object. Removed items drop themselves from the list's set while saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using System.Collections.ObjectModel;

namespace ObvaTo.Forms
{
  public class WrapMeasureSchemeListItem : WrapObjectEx
  {
    #region Properties

    new public DbMeasureSchemeListItem Object
    {
      get { return (DbMeasureSchemeListItem) base.Object; }
      protected set { base.Object = value; }
    }

    public WrapMeasureSchemeList WrapMeasureSchemeList { get; private set; }

    public int MeasureSchemeId { get; private set; }

    public int? EquipId { get; private set; }

    public int NodeId { get; private set; }

    public int[] AddressIds { get; private set; }

    public int? UserIdLastEdit { get; private set; }

    public string NodeFullName { get; private set; }

    public string MeasureSchemeFullName { get; private set; }

    public SchemeSystemTypeEnum SystemType { get; private set; }

    public string Note { get; private set; }

    public DateTime? TimeCreate { get; private set; }

    public DateTime? TimeLastEdit { get; private set; }

    public string UserNameLastEdit { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Wraps a scheme that has no list row yet, so Object stays null until SaveData creates one.
    /// </summary>
    public WrapMeasureSchemeListItem(WrapMeasureSchemeList wrapMeasureSchemeList, DbMeasureScheme measureScheme) : base(null)
    {
      WrapMeasureSchemeList = wrapMeasureSchemeList;
      FillData(measureScheme);
    }

    public WrapMeasureSchemeListItem(WrapMeasureSchemeList wrapMeasureSchemeList, DbMeasureSchemeListItem obj) : base(obj)
    {
      WrapMeasureSchemeList = wrapMeasureSchemeList;
      FillData(obj);
    }

    #endregion

    #region Methods

    public override void SaveData(DevExpress.Xpo.Session session, bool saveAs, params object[] args)
    {
      if (IsRemoved)
      {
        // The list iterates over a copy of this set, so removing here does not break its loop.
        WrapMeasureSchemeList.WrapMeasureSchemeListItems.Remove(this);

        if (!saveAs)
          Delete();
      }
      else
      {
        // Save-as always creates a fresh row so the original list item is left untouched.
        if (saveAs || Object == null)
        {
          Object = new DbMeasureSchemeListItem(session);
        }

        // Relies on the list having already assigned or created its Object, which the list's
        // SaveData does before saving items.
        Object.MeasureSchemeListId = WrapMeasureSchemeList.Object;
        Object.MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(MeasureSchemeId, true);
      }
    }

    public void Assign(DbMeasureSchemeListItem dbMeasureSchemeListItem)
    {
      Object = dbMeasureSchemeListItem;
    }

    /// <summary>
    /// The item's stored scheme reference is assumed non-null here.
    /// </summary>
    public void FillData(DbMeasureSchemeListItem dbMeasureSchemeListItem)
    {
      FillData(dbMeasureSchemeListItem.MeasureSchemeId);
    }

    public void FillData(DbMeasureScheme measureScheme)
    {
      MeasureSchemeId = measureScheme.Id;
      EquipId = measureScheme.NodeEquipId?.EquipId.Id;
      MeasureSchemeFullName = measureScheme.FullName;
      SystemType = (SchemeSystemTypeEnum) measureScheme.SchemeId.SystemType;
      Note = measureScheme.Note;
      // The stored value is treated as UTC whatever its Kind, then converted to local time. For
      // example, 10:00 stored becomes 12:00 at UTC+2.
      TimeCreate = measureScheme.TimeCreateUtc.HasValue ? new DateTime(measureScheme.TimeCreateUtc.Value.Ticks, DateTimeKind.Utc).ToLocalTime() : (DateTime?) null;
      TimeLastEdit = measureScheme.TimeLastEditUtc.HasValue ? new DateTime(measureScheme.TimeLastEditUtc.Value.Ticks, DateTimeKind.Utc).ToLocalTime() : (DateTime?) null;
      if (measureScheme.UserIdLastEdit != null)
      {
        UserIdLastEdit = measureScheme.UserIdLastEdit.Id;
        UserNameLastEdit = measureScheme.UserIdLastEdit.Name;
      }
      else
      {
        UserIdLastEdit = null;
        UserNameLastEdit = null;
      }
      NodeId = measureScheme.NodeId.Id;
      NodeFullName = measureScheme.NodeId.FullName;
      HashSet<int> addressIds = new HashSet<int>();
      // Walks up the address parent chain from the node's address, collecting each Id; the HashSet
      // keeps each Id once.
      for (DbAddress addr = measureScheme.NodeId.AddressId; addr != null; addr = addr.AddressId)
      {
        addressIds.Add(addr.Id);
      }
      AddressIds = addressIds.ToArray();
    }

    #endregion
  }

  public class WrapMeasureSchemeList : WrapObjectEx
  {
    #region Properties

    new public DbMeasureSchemeList Object
    {
      get { return (DbMeasureSchemeList) base.Object; }
      protected set { base.Object = value; }
    }

    public string Name { get; set; }

    public HashSet<WrapMeasureSchemeListItem> WrapMeasureSchemeListItems { get; private set; }

    public ReadOnlyDictionary<int, WrapMeasureSchemeListItem[]> ItemsByEquipId
    {
      // Builds a new dictionary on every read, leaving out removed items and items without
      // equipment. For example, items with EquipId 5, 5 and null give one key, 5, holding two
      // items.
      get { return new ReadOnlyDictionary<int, WrapMeasureSchemeListItem[]>(WrapMeasureSchemeListItems.Where(it => !it.IsRemoved).Where(it => it.EquipId.HasValue).GroupBy(it => it.EquipId.Value).ToDictionary(it => it.Key, it => it.ToArray())); }
    }

    #endregion

    #region Constructors

    public WrapMeasureSchemeList(DbMeasureSchemeList obj = null) : base(obj)
    {
      WrapMeasureSchemeListItems = new HashSet<WrapMeasureSchemeListItem>();
      if (obj != null)
      {
        Name = obj.Name;
      }
    }

    #endregion

    #region Methods

    public override void LoadData(DevExpress.Xpo.Session session)
    {
      // Loads only once per wrapper, and only when a persisted list exists; a new list starts with
      // an empty set.
      if (!IsDataLoaded && Object != null)
      {
        foreach (var item in DevExpress.Xpo.XPQueryExtensions.Query<DbMeasureSchemeListItem>(session).Where(it => it.MeasureSchemeListId == Object))
        {
          WrapMeasureSchemeListItems.Add(new WrapMeasureSchemeListItem(this, item));
        }

        IsDataLoaded = true;
      }
    }

    public override void SaveData(DevExpress.Xpo.Session session, bool saveAs, params object[] args)
    {
      // A removed list returns early, so its items are not saved and the set is left as is.
      if (IsRemoved)
      {
        if (!saveAs)
          Delete();
        return;
      }
      else
      {
        if (saveAs || Object == null)
        {
          Object = new DbMeasureSchemeList(session);
        }

        Object.Name = Name;
        // Saved before the items so they reference a persisted list row.
        session.Save(Object);
      }

      foreach (var item in WrapMeasureSchemeListItems.ToArray())
        item.SaveData(session, saveAs);
    }

    #endregion
  }
}
