/*
 * Upgrades an existing database schema for the 1.22 series, step by step, through to 1.22.10.
 * WorkStep acts only at the AfterRemoveTriggersAndKeys step. It then runs a series of blocks in
 * ascending version order, each gated on how the stored old version compares with one patch
 * number, so a database from an early patch passes through every later block in turn. Most blocks
 * use the base helpers to add, alter or drop columns and tables, create tables only when absent,
 * and delete generated Present tables together with their statistics. The 1.22.2 block also moves
 * MeasureScheme equipment references into NodeEquip rows through an XPO UnitOfWork, using class
 * info built from the existing tables.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update;

public class DbUpdateHelper_1_22: DbUpdateHelper
{
  #region Constructors

  /// <summary>
  /// Passes 1.22.10 to the base constructor, the same version as the highest gate checked in
  /// WorkStep.
  /// </summary>
  public DbUpdateHelper_1_22(SyncBase syncBase, SyncWorkInfo syncInfo): base(syncBase, syncInfo, new Version(1, 22, 10))
  {
  }

  #endregion

  #region Public methods

  public override void WorkStep(SyncOperationStepEnum step)
  {
    // The dictionary is filled on demand by CreateXPClassInfoByTableAlwaysCreateNew in the 1.22.2
    // block. The using declarations dispose the data layer and session when WorkStep returns,
    // including on the early return below.
    var dictionary = new ReflectionDictionary();
    using VspSimpleDataLayer d = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider);
    using Session                            session = new Session(d);

    // Every schema change belongs to this one step; any other step returns here.
    if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
      return;

    //Если версия БД старая (до появления проверки используемости узла)
    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 2)) == -1)
    {
      // The transfer runs only while the old EquipId column is still present, and the column is
      // dropped at the end, so a repeated run skips it.
      if (ExistColumn("MeasureScheme", "EquipId"))
      {
        // NodeEquipId is set up as a nullable Int32 before any row is read, so the loop below has
        // a member to write into.
        UpdateColumn("MeasureScheme", "NodeEquipId", DBColumnType.Int32, true, 0);
        //Перенос данных
        using (UnitOfWork uow = new UnitOfWork(d))
        {
          var xpClassInfo    = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["NodeEquip"]);
          // All NodeEquip rows are loaded once into a list, with no criteria, sorting or top
          // limit. Rows created below are appended to the same list so later lookups find them.
          var lNodeEquips = uow.GetObjects(xpClassInfo, null, null, 0, true, true).Cast<XPBaseObject>().ToList();
          var xpClassInfo2 =
            dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["MeasureScheme"]);
          foreach (var
                   baseObject in
                   uow.GetObjects(xpClassInfo2, null, null, 0, true, true).Cast<XPBaseObject>().ToArray())
          {
            int? equipId = (int?)baseObject.GetMemberValue("EquipId");
            int nodeId   = (int)baseObject.GetMemberValue("NodeId");
            // Schemes whose EquipId is null get no NodeEquip and keep NodeEquipId unset.
            if (equipId != null)
            {
              // Example: two schemes with NodeId 5 and EquipId 7 and no matching NodeEquip row.
              // The first creates one and adds it to lNodeEquips, and the second finds that same
              // object here, so only one row is created.
              XPBaseObject nodeEquip =
                lNodeEquips.FirstOrDefault(it =>
                  (int)it.GetMemberValue("NodeId") == nodeId && (int)it.GetMemberValue("EquipId") == equipId);
              if (nodeEquip == null)
              {
                nodeEquip = (XPBaseObject)xpClassInfo.CreateNewObject(uow);
                nodeEquip.SetMemberValue("NodeId", nodeId);
                nodeEquip.SetMemberValue("EquipId", equipId);
                lNodeEquips.Add(nodeEquip);
              }

              // The NodeEquip object itself is assigned, not a key value.
              baseObject.SetMemberValue("NodeEquipId", nodeEquip);
            }
          }

          // One commit saves the created NodeEquip rows and all updated schemes together. It must
          // come before DropColumn, because the loop reads EquipId from the rows.
          uow.CommitChanges();
        }

        DropColumn("MeasureScheme", "EquipId");
      }

      UpdateColumn("MeasureSchemeParam", "NodeEquipId", DBColumnType.Int32, true, 0);

      UpdateColumn("Equip", "BusAddress", DBColumnType.Int32, true, 0);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 3)) == -1)
    {
      UpdateColumn("EquipTypeModification", "NominalDiameter", DBColumnType.Double, true, 0);
    }

    //Эти таблицы более не строятся автоматически
    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 4)) == -1)
    {
      // Every table whose name starts with Table_ and contains _Present_ is dropped. The matches
      // are copied to an array before the first drop.
      foreach (var dbTable in SyncInfo.ExistDbTables.Values.Where(c
                    => c.Name.StartsWith("Table_") && c.Name.Contains("_Present_")).ToArray())
      {
        DropTable(dbTable);
      }

      DeletePresentStatisticForAllEquips(d);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 5)) == -1)
    {
      // For each of these three GallezaRSL_2XX natural tables that exists, the nine columns ending
      // in 2 are dropped.
      foreach (var name in new[] { "Table_GallezaRSL_2XX_Natural_Hour", "Table_GallezaRSL_2XX_Natural_Day", "Table_GallezaRSL_2XX_Natural_Month" })
      {
        if (ExistTable(name))
        {
          DropColumn(name, "НС2");
          DropColumn(name, "Tпр2");
          DropColumn(name, "Hмин2");
          DropColumn(name, "Hмакс2");
          DropColumn(name, "Hср2");
          DropColumn(name, "Qмин2");
          DropColumn(name, "Qмакс2");
          DropColumn(name, "Qср2");
          DropColumn(name, "Vплюс2");
        }
      }

      // This pattern is narrower than the one in the 1.22.4 block and matches only the
      // GallezaRSL_2XX Present tables. It is followed by the statistic deletion for that one
      // equipment type.
      foreach (var dbTable in SyncInfo.ExistDbTables.Values.Where(c
                 => c.Name.StartsWith("Table_") && c.Name.Contains("_GallezaRSL_2XX_Present_")).ToArray())
      {
        DropTable(dbTable);
      }

      DeletePresentStatistic(d, EquipTypeCodeEnum.GallezaRSL_2XX);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 6)) == -1)
    {
      // Each table in this block is created only when absent, so existing tables and their data
      // stay untouched.
      if (!ExistTable("Error"))
      {
        DBTable table = new DBTable("Error");
        AddPrimaryKey(table, "Id");
        AddColumn(table, "Id",   DBColumnType.Int32,  false,              0);
        AddColumn(table, "Name", DBColumnType.String, false, 200);
        CreateTable(table);
      }

      if (!ExistTable("MeasureUnitGroup"))
      {
        DBTable table = new DBTable("MeasureUnitGroup");
        AddPrimaryKey(table, "Id");
        AddColumn(table, "Id",                DBColumnType.Int32,  false, 0);
        AddColumn(table, "BaseMeasureUnitId", DBColumnType.Int32,  false, 0);
        AddColumn(table, "Name",              DBColumnType.String, false, 50);
        CreateTable(table);
      }

      if (!ExistTable("MeasureUnit"))
      {
        DBTable table = new DBTable("MeasureUnit");
        AddPrimaryKey(table, "Id");
        AddColumn(table, "Id",                 DBColumnType.Int32,  false, 0);
        AddColumn(table, "MeasureUnitGroupId", DBColumnType.Int32,  true,  0);
        AddColumn(table, "Name",               DBColumnType.String, false, 50);
        CreateTable(table);
      }
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 7)) == -1)
    {
      UpdateColumn("SetParam", "Value", DBColumnType.String, true, 0);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 9)) == -1)
    {
      if (ExistTable("UserReport"))
      {
        var table = SyncInfo.ExistDbTables["UserReport"];
        // A UserReport whose Id column is not an identity is dropped. The check below then builds
        // it again, with the extra true argument on Id that the earlier 1.22 tables do not pass.
        if (!table.Columns.FirstOrDefault(it => it.Name == "Id").IsIdentity)
          DropTable(table);
      }

      if (!ExistTable("UserReport"))
      {
        DBTable table = new DBTable("UserReport");
        AddPrimaryKey(table, "Id");
        AddColumn(table, "Id",        DBColumnType.Int32, false, 0, true);
        AddColumn(table, "UserId",    DBColumnType.Int32, false, 0);
        AddColumn(table, "ReportId",  DBColumnType.Int32, false, 0);
        AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0);
        CreateTable(table);
      }
    }

    // Both conditions must hold, so an existing TableField is left as it is. Its primary key is
    // the pair TableId and Name.
    if ((VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 22, 10)) == -1) &&
        (!ExistTable("TableField")))
    {
      var table = new DBTable("TableField");
      AddPrimaryKey(table, "TableId", "Name");
      AddColumn(table, "TableId",     DBColumnType.String, false, 100);
      AddColumn(table, "Name",        DBColumnType.String, false, 100);
      AddColumn(table, "MeasureUnit", DBColumnType.Int32,  true,  0);
      CreateTable(table);
    }
  }
#endregion
}
