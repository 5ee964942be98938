/*
 * Upgrades an existing database schema for the 1.23 series through to 1.23.18, in the same gated
 * style as the 1.22 helper. At the AfterRemoveTriggersAndKeys step only, WorkStep runs one block
 * per patch in ascending order whenever the stored old version is lower, so later blocks can rely
 * on earlier ones. The blocks create season, outside-temperature, temperature-graph and report
 * tables when absent, and add or retype columns. They also rename device data columns whose names
 * hold characters like slashes, spaces, plus and minus signs, and delete present statistics for
 * several equipment types. Int64 widening of the Pch3Art columns is run with the provider command
 * timeout temporarily changed and then restored.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update;

public class DbUpdateHelper_1_23: DbUpdateHelper
{
#region Constructors

  /// <summary>
  /// The version given to the base, 1.23.18, matches the last gate checked in WorkStep.
  /// </summary>
  public DbUpdateHelper_1_23(SyncBase syncBase, SyncWorkInfo syncInfo): base(syncBase, syncInfo, new Version(1, 23, 18))
  {}

#endregion

#region Public methods

  public override void WorkStep(SyncOperationStepEnum step)
  {
    ReflectionDictionary dictionary = new ReflectionDictionary();
    using VspSimpleDataLayer d = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider);
    using Session session = new Session(d);

    // Nothing is done at any step other than AfterRemoveTriggersAndKeys.
    if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
      return;

    // The table is created only when the version is below 1.23.1 and it does not exist yet. Its Id
    // passes the extra true argument, as every Id key created in this file does.
    if ((VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 1)) == -1) && (!ExistTable("MeasureSchemeSeason")))
    {
      DBTable table = new DBTable("MeasureSchemeSeason");
      AddPrimaryKey(table, "Id");
      AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
      AddColumn(table, "MeasureSchemeId", DBColumnType.Int32, false, 0);
      AddColumn(table, "TimeStart", DBColumnType.DateTime, false, 0);
      AddColumn(table, "SeasonType", DBColumnType.Int32, false, 0);
      AddColumn(table, "SourceType", DBColumnType.Int32, false, 0);
      AddColumn(table, "ConfirmType", DBColumnType.Int32, false, 0);
      CreateTable(table);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 2)) == -1)
    {
      if (!ExistTable("TemperatureOutside"))
      {
        DBTable table = new DBTable("TemperatureOutside");
        AddPrimaryKey(table, "Id");
        AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
        AddColumn(table, "Name", DBColumnType.String, false, 100);
        AddColumn(table, "SourceMeasureSchemeId", DBColumnType.Int32, true, 0);
        CreateTable(table);
      }
      if (!ExistTable("TemperatureOutsideValue"))
      {
        DBTable table = new DBTable("TemperatureOutsideValue");
        // The composite key of TemperatureOutsideId and Time allows one stored value per
        // outside-temperature source per moment.
        AddPrimaryKey(table, "TemperatureOutsideId", "Time");
        AddColumn(table, "TemperatureOutsideId", DBColumnType.Int32, false, 0);
        AddColumn(table, "Time", DBColumnType.DateTime, false, 0);
        AddColumn(table, "Value", DBColumnType.Double, false, 0);
        CreateTable(table);
      }
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 3)) == -1)
    {
      if (!ExistTable("TemperatureGraph"))
      {
        DBTable table = new DBTable("TemperatureGraph");
        AddPrimaryKey(table, "Id");
        AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
        AddColumn(table, "Name", DBColumnType.String, false, 100);
        AddColumn(table, "Tnv", DBColumnType.Int32, false, 0);
        AddColumn(table, "T1", DBColumnType.Int32, false, 0);
        AddColumn(table, "T2", DBColumnType.Int32, false, 0);
        AddColumn(table, "T1max", DBColumnType.Int32, true, 0);
        AddColumn(table, "T1min", DBColumnType.Int32, true, 0);
        AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0);
        CreateTable(table);
      }

      if (!ExistTable("TemperatureGraphValue"))
      {
        DBTable table = new DBTable("TemperatureGraphValue");
        AddPrimaryKey(table, "Id");
        AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
        AddColumn(table, "TemperatureGraphId", DBColumnType.Int32, false, 0);
        AddColumn(table, "Tnv", DBColumnType.Int32, false, 0);
        AddColumn(table, "T1", DBColumnType.Double, false, 0);
        AddColumn(table, "T2", DBColumnType.Double, false, 0);
        CreateTable(table);
      }
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 5)) == -1)
    {
      // Tnv is created as Int32 by the 1.23.3 block. This gate retypes it to Double, so a database
      // below 1.23.3 gets both steps in that order.
      UpdateColumn("TemperatureGraphValue", "Tnv", DBColumnType.Double, false, 0);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 7)) == -1)
    {
      UpdateColumn("MeasureScheme", "TemperatureGraphId", DBColumnType.Int32, true, 0);
      // TemperatureGraphAnalysisType is not nullable, so it goes through UpdateColumnWithDefValue
      // with the data layer and a default of 0. The two nullable columns around it use plain
      // UpdateColumn.
      UpdateColumnWithDefValue("MeasureScheme", "TemperatureGraphAnalysisType", DBColumnType.Int32, false, 0, d,
        0);
      UpdateColumn("MeasureScheme", "TemperatureOutsideId", DBColumnType.Int32, true, 0);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 8)) == -1)
    {
      // Each inner array holds the table name at index 0, followed by the columns to widen to
      // Int64. The loop relies on this layout through tableAndColumns[0] and Skip(1).
      string[][] tablesAndColumns = {
        new[]
        {
          "Table_Pch3Art_Natural_Day", "EA_T1", "ER_T1", "EA_T2", "ER_T2", "EA_T3", "ER_T3", "EA_T4", "ER_T4"
        },
        new[]
        {
          "Table_Pch3Art_Natural_Month", "EA_T1", "ER_T1", "EA_T2", "ER_T2", "EA_T3", "ER_T3", "EA_T4", "ER_T4"
        }
      };
      // The provider timeout is saved and set to 0 while the columns are widened. The finally
      // block restores it and clears the progress sub-text even if an UpdateColumn throws.
      int commandTimeOut = SyncInfo.Provider.CommandTimeOut;
      try
      {
        SyncInfo.Provider.CommandTimeOut = 0;
        foreach (string[] tableAndColumns in tablesAndColumns)
        {
          if (ExistTable(tableAndColumns[0]))
          {
            foreach (string s in tableAndColumns.Skip(1))
            {
              // Before each column is changed, the progress sub-text names the table and field
              // being processed.
              Sync.progressInfo.SetProgressSubText($"Таблица: \"{tableAndColumns[0]}\", поле: \"{s}\"");
              UpdateColumn(tableAndColumns[0], s, DBColumnType.Int64, true, 0);
            }
          }
        }
      }
      finally
      {
        SyncInfo.Provider.CommandTimeOut = commandTimeOut;
        Sync.progressInfo.SetProgressSubText("");
      }
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 9)) == -1)
    {
      // The same six TSRV_SMART tables are handled again by the 1.23.10 block. Here, only the ones
      // present in ExistDbTables have their columns renamed.
      foreach (var name in new[]
      {
        "Table_TSRV_SMART_Natural_Hour", "Table_TSRV_SMART_Natural_Day",
        "Table_TSRV_SMART_Natural_Month",
        "Table_TSRV_SMART_Present_Hour", "Table_TSRV_SMART_Present_Day",
        "Table_TSRV_SMART_Present_Month"
      })
      {
        if (SyncInfo.ExistDbTables.TryGetValue(name, out DBTable dbTable))
        {
          // Columns are copied to an array before renaming. The prefixes are tested in order, so
          // only the first match applies. Example: "V2/2п1" becomes "V2_2п1", and "СостПД 3"
          // becomes "СостПД3", because Replace(" ", "") removes every space in the name.
          foreach (DBColumn column in dbTable.Columns.ToArray())
          {
            if (column.Name.StartsWith("V2/2п"))
            {
              RenameColumn(name, column.Name, column.Name.Replace("V2/2п", "V2_2п"));
            }
            else if (column.Name.StartsWith("M2/2п"))
            {
              RenameColumn(name, column.Name, column.Name.Replace("M2/2п", "M2_2п"));
            }
            else if (column.Name.StartsWith("СостПД "))
            {
              RenameColumn(name, column.Name, column.Name.Replace(" ", ""));
            }
            else if (column.Name.StartsWith("Время пустой трубы ПР"))
            {
              RenameColumn(name, column.Name, column.Name.Replace("Время пустой трубы ПР", "TптПР"));
            }
          }
        }
      }
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 10)) == -1)
    {
      foreach (var name in new[]
      {
        "Table_TSRV_SMART_Natural_Hour", "Table_TSRV_SMART_Natural_Day",
        "Table_TSRV_SMART_Natural_Month",
        "Table_TSRV_SMART_Present_Hour", "Table_TSRV_SMART_Present_Day",
        "Table_TSRV_SMART_Present_Month"
      })
      {
        // TryGetValue serves here only as an existence test; each listed table found gets a
        // nullable DateTime Time_1.
        if (SyncInfo.ExistDbTables.TryGetValue(name, out DBTable dbTable))
        {
          UpdateColumn(name, "Time_1", DBColumnType.DateTime, true, 0);
        }
      }
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 11)) == -1)
    {
      foreach (var name in new[]
      {
        "Table_Mayak302Art_Natural_Profile", "Table_Mayak302Art_Natural_Day",
        "Table_Mayak302Art_Natural_Month",
        "Table_Mayak302Art_Present_Profile", "Table_Mayak302Art_Present_Day",
        "Table_Mayak302Art_Present_Month"
      })
      {
        if (SyncInfo.ExistDbTables.TryGetValue(name, out DBTable dbTable))
        {
          foreach (DBColumn column in dbTable.Columns.ToArray())
          {
            // Only names of at least two characters that start with A, R, PA or PR and contain a
            // plus or minus sign are renamed. Plus becomes плюс, minus becomes минус and
            // parentheses are removed, so "A+(T1)" becomes "AплюсT1". Parentheses in names without
            // a sign are kept.
            if (column.Name.Length >= 2)
            {
              if (column.Name.StartsWith("A") || column.Name.StartsWith("R") || column.Name.StartsWith("PA") ||
                  column.Name.StartsWith("PR"))
              {
                if (column.Name.Contains("+") || column.Name.Contains("-"))
                {
                  string newName = column.Name;
                  newName = newName.Replace("+", "плюс");
                  newName = newName.Replace("-", "минус");
                  newName = newName.Replace("(", "");
                  newName = newName.Replace(")", "");
                  RenameColumn(name, column.Name, newName);
                }
              }
            }
          }
        }
      }
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 12)) == -1)
    {
      CreateRowVersionIfNeed("MeasureSchemeParam", d);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 13)) == -1)
    {
      // Present statistics for both TermalHydro types are deleted in one call, which takes several
      // type codes.
      DeletePresentStatistic(d, EquipTypeCodeEnum.TermalHydro3000, EquipTypeCodeEnum.TermalHydro4000);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 14)) == -1)
    {
      foreach (var name in new[]
      {
        "Table_Pch3Art_Present_Day", "Table_Pch3Art_Present_Month"
      })
      {
        // For each Pch3Art present table that exists, the two Tсум columns are set up as nullable
        // Double. Afterwards, present statistics for Pch3ArtPhase are deleted.
        if (ExistTable(name))
        {
          UpdateColumn(name, "EA_Tсум", DBColumnType.Double, true, 0);
          UpdateColumn(name, "ER_Tсум", DBColumnType.Double, true, 0);
        }
      }

      DeletePresentStatistic(d, EquipTypeCodeEnum.Pch3ArtPhase);
    }

    if ((VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 17)) == -1) &&
        (!ExistTable("MeasureSchemeReport")))
    {
      // Created only when absent. ReportTemplateName, of length 50, is the only nullable column.
      DBTable table = new DBTable("MeasureSchemeReport");
      AddPrimaryKey(table, "Id");
      AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
      AddColumn(table, "MeasureSchemeId", DBColumnType.Int32, false, 0);
      AddColumn(table, "ReportId", DBColumnType.Int32, false, 0);
      AddColumn(table, "ReportTemplateName", DBColumnType.String, true, 50);
      AddColumn(table, "DataSource", DBColumnType.Int32, false, 0);
      AddColumn(table, "IsWorkInSummer", DBColumnType.Boolean, false, 0);
      AddColumn(table, "IsWorkInWinter", DBColumnType.Boolean, false, 0);
      CreateTable(table);
    }

    if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 23, 18)) == -1)
    {
      // This last gate matches the version passed to the base constructor.
      DeletePresentStatistic(d, EquipTypeCodeEnum.Pkg3);
    }
  }
#endregion
}
