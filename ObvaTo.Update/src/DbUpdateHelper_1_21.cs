/*
 * Brings a database up to schema version 1.21.11 through ordered, version-gated steps that run
 * only at the AfterRemoveTriggersAndKeys stage. WorkStep compares the stored old database version
 * with each intermediate version from 1.21.1 to 1.21.11 and runs, oldest first, every step the
 * database has not reached yet, so a database at 1.21.5 gets the steps from 1.21.6 on. The steps
 * work through base-class helpers such as ExistTable, AddColumn, CreateTable, UpdateColumn,
 * RenameTable and DropColumn. They also use the cached table descriptions in
 * SyncInfo.ExistDbTables, which the 1.21.3 step refreshes and later code reads. One step also
 * rewrites EquipType rows through an XPO unit of work.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

// ReSharper disable once CheckNamespace
namespace ObvaTo.Update
{
  public class DbUpdateHelper_1_21 : DbUpdateHelper
  {
    #region public DbUpdateHelper_1_21(...)

    /// <summary>
    /// Passes 1.21.11 to the base as this helper's version; the last gated step below also uses
    /// 1.21.11.
    /// </summary>
    public DbUpdateHelper_1_21(SyncBase syncBase, SyncWorkInfo syncInfo)
    : base(syncBase, syncInfo, new Version(1, 21, 11))
    {
    }

    #endregion

    #region IDbUpdateHelper implements

    #region public override void WorkStep(SyncOperationStepEnum step)

    public override void WorkStep(SyncOperationStepEnum step)
    {
      // The same dictionary backs the data layer and the EquipType class info built in the 1.21.3
      // step, so that class info belongs to the metadata of the layer the unit of work uses.
      var dictionary = new ReflectionDictionary();
      using (var db = VspSimpleDataLayer.CreateSchemaAlreadyExists(
                                                                   dictionary, 
                                                                   SyncInfo.Provider))
      using (var uow = new Session(db))
      {
        // The data layer and session already exist at this point, so every step value opens and
        // disposes them; only AfterRemoveTriggersAndKeys goes on to change the schema.
        if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys) return;

        // Each block runs when VspCompareTo reports the old version as lower. With an old version
        // of 1.21.0, this block and all later ones run; with 1.21.1, this block is skipped.
        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 1)) == -1)
        {
          // The existence check skips creation when the table is already there.
          if (!ExistTable("Consumer"))
          {
            var tbl = new DBTable("Consumer");
            AddPrimaryKey(tbl, "Id");
            // Only Id passes true as the last AddColumn argument, here and in every other table
            // created below.
            AddColumn(tbl, "Id", DBColumnType.Int32, false, 0, true);
            AddColumn(tbl, "Name", DBColumnType.String, false, 200, false);
            AddColumn(tbl, "IsPerson", DBColumnType.Boolean, false, 0, false);
            AddColumn(tbl, "TaxNumber", DBColumnType.String, true, 12, false);
            AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, 0, false);
            CreateTable(tbl);
          }

          UpdateColumn("Node", "ConsumerId", DBColumnType.Int32, true, 0);
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 2)) == -1)
        {
          // Each pair maps an old device name to a new one, so tables named Table_<old>_... become
          // Table_<new>_...; for example, Table_URSV_311_A becomes Table_Galleza_MR_URSV_311_A.
          var tableRenames = new[]
                             {
                               new[] { "ERSV_0XX", "Galleza_ER_ERSV_0XX" },
                               new[] { "ERSV_3XX", "Galleza_ER_ERSV_3XX" },
                               new[] { "GallezaEM_LITE", "Galleza_ER_Lite" },
                               new[] { "GallezaEM_LITE_Plus", "Galleza_ER_Lite_Plus" },
                               new[] { "GallezaEM_LITE_M", "Galleza_ER_Lite_M" },
                               new[] { "GallezaEM_PROFI_M", "Galleza_EM_Profi_M" },
                               new[] { "URSV_010M_GallezaRS", "Galleza_RS_URSV_010M" },
                               new[] { "URSV_010M_143", "Galleza_RS_URSV_010M_143" },
                               new[] { "GallezaURSV011", "Galleza_MR_URSV_011" },
                               new[] { "URSV_110", "Galleza_MR_URSV_110" },
                               new[] { "URSV_1XXC", "Galleza_MR_URSV_1XXC" },
                               new[] { "URSV_311", "Galleza_MR_URSV_311" },
                               new[] { "URSV_322", "Galleza_MR_URSV_322" },
                               new[] { "URSV_5XX", "Galleza_MR_URSV_5XX" },
                               new[] { "URSV_5XXC", "Galleza_MR_URSV_5XXC" },
                               new[] { "URSV_5XXN", "Galleza_MR_URSV_5XXN" },
                               new[] { "GallezaEM_EXPERT", "Galleza_EM_Expert" },
                               new[] { "Expert9XX", "Galleza_EM_Expert_M" },
                               new[] { "IVK_101", "Galleza_IVK_101" },
                               new[] { "IVK_102", "Galleza_IVK_102" },
                               new[] { "IVK_102P", "Galleza_IVK_102P" },
                               new[] { "IVK_103", "Galleza_IVK_103" },
                               new[] { "IVK_TER", "Galleza_IVK_TER" },
                               new[] { "IVK_TER_PROFI", "Galleza_IVK_TER_PROFI" },
                             };

          foreach (var entry in tableRenames)
          {
            // The trailing underscore keeps entries apart: Table_URSV_5XXC_A does not start with
            // Table_URSV_5XX_, so only the URSV_5XXC entry renames it. ToArray fixes the key list
            // before any rename runs.
            var keysTables = SyncInfo.ExistDbTables.Keys.Where(c => c.StartsWith("Table_" + entry[0] + "_")).ToArray();
            foreach (var key in keysTables)
            {
              var newName = key.Replace("Table_" + entry[0] + "_", "Table_" + entry[1] + "_");
              if (ExistTable(key))
              {
                // When the target name is already taken, that table is moved aside first so the
                // rename below does not collide. It goes to newName_Wrong1, or to _Wrong2 if that
                // is taken, and so on up to _Wrong999.
                if (ExistTable(newName))
                {
                  var found = false;
                  for (var i = 1; i < 1000; i++)
                  {
                    var newName2 = newName + "_Wrong" + i;
                    if (!ExistTable(newName2))
                    {
                      RenameTable(newName, newName2);
                      found = true;
                      break;
                    }
                  }
                  // If all 999 candidate names are taken, the update stops with an exception
                  // before the source table is renamed.
                  if (!found) throw new InvalidOperationException();
                }

                RenameTable(key, newName);
              }
            }
          }
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 3)) == -1)
        {
          // The rebuild runs only when the cached description shows EquipType.Id without identity;
          // First throws if the cached table has no Id column.
          if (!SyncInfo.ExistDbTables["EquipType"].Columns.First(c => c.Name == "Id").IsIdentity)
          {
            // The T-SQL script rebuilds the table with an IDENTITY Id. It creates Tmp_EquipType,
            // copies the rows with IDENTITY_INSERT on so existing Id values are kept, drops the
            // old table, renames the copy to EquipType and adds the primary key back. Only the
            // five listed columns are carried over.
            uow.ExecuteNonQuery(@"BEGIN TRANSACTION
										SET QUOTED_IDENTIFIER ON
										SET ANSI_NULLS ON
										SET ANSI_PADDING ON
										SET ANSI_WARNINGS ON
										COMMIT
									
										BEGIN TRANSACTION
										CREATE TABLE dbo.Tmp_EquipType
											(
											Id int NOT NULL IDENTITY (1, 1),
											Name varchar(80) NOT NULL,
											Category int NOT NULL,
											Purpose int NOT NULL,
											DriverFileName varchar(30) NULL
											)  ON [PRIMARY]
										ALTER TABLE dbo.Tmp_EquipType SET (LOCK_ESCALATION = TABLE)
										SET IDENTITY_INSERT dbo.Tmp_EquipType ON
										IF EXISTS(SELECT * FROM dbo.EquipType)
											 EXEC('INSERT INTO dbo.Tmp_EquipType (Id, Name, Category, Purpose, DriverFileName)
												SELECT Id, Name, Category, Purpose, DriverFileName FROM dbo.EquipType WITH (HOLDLOCK TABLOCKX)')
										SET IDENTITY_INSERT dbo.Tmp_EquipType OFF
										DROP TABLE dbo.EquipType
										EXECUTE sp_rename N'dbo.Tmp_EquipType', N'EquipType', 'OBJECT' 
										ALTER TABLE dbo.EquipType ADD CONSTRAINT
											PK_EquipType PRIMARY KEY CLUSTERED 
											(
											Id
											) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
										COMMIT");

            // Reloads the description from the database, so the identity flag and column list used
            // later, including by the class info built below, match the rebuilt table.
            SyncInfo.ExistDbTables["EquipType"] = SyncInfo.Provider.GetDBTableFromBase("EquipType");
          }

          // These columns are added after the rebuild, so they are created on the rebuilt table.
          // The Guid default is Guid.Empty as a 36-character string, the same width as the D
          // format written below.
          UpdateColumnWithDefValue("EquipType", "IsSystem", DBColumnType.Boolean, false, 0, db, false);
          UpdateColumnWithDefValue("EquipType", "Code", DBColumnType.Int32, false, 0, db, 0);
          UpdateColumnWithDefValue("EquipType", nameof(EquipType.Guid), DBColumnType.String, false, 36, db, Guid.Empty.ToString());
          CreateRowVersionIfNeed("EquipType", db);

          using (var uow2 = new UnitOfWork(db))
          {
            // Class info is built from the refreshed EquipType description, so rows are read and
            // written by column name.
            var info = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["EquipType"]);
            // Null criteria, null sorting and a top count of 0 load every row, and ToArray takes
            // the full list before any member changes.
            foreach (var typeObj in uow2.GetObjects(info, null, null, 0, true, true).Cast<XPBaseObject>().ToArray())
            {
              // Id serves as the type code. When EquipTypeHelper.GetGuid returns a Guid for it,
              // the row is marked as a system row with Code equal to Id and that Guid. Any other
              // row gets a new random Guid and keeps the IsSystem and Code values it already had.
              var code = (int)typeObj.GetMemberValue("Id");
              Guid? guid = EquipTypeHelper.GetGuid((EquipTypeCodeEnum)code);
              if (guid != null)
              {
                typeObj.SetMemberValue("IsSystem", true);
                typeObj.SetMemberValue("Code", code);
                typeObj.SetMemberValue(nameof(EquipType.Guid), guid.Value.ToString("D"));
              }
              else
              {
                typeObj.SetMemberValue(nameof(EquipType.Guid), Guid.NewGuid().ToString("D"));
              }
            }

            // All row changes are saved in a single commit after the loop.
            uow2.CommitChanges();
          }
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 4)) == -1)
        {
          UpdateColumn("Equip", "GroupConnectionId", DBColumnType.Int32, true, 0);
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 5)) == -1)
        {
          UpdateColumnWithDefValue("EquipType", "CheckingInterval", DBColumnType.Int32, false, 0, db, 0);

          UpdateColumnWithDefValue("EquipType", "IsTemperatureSensor", DBColumnType.Boolean, false, 0, db, false);
          UpdateColumnWithDefValue("EquipType", "IsPressureSensor", DBColumnType.Boolean, false, 0, db, false);
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 6)) == -1)
        {
          // Values in the dropped column are not copied; IsExpenseWeightSensor starts from its
          // default of false.
          DropColumn("EquipType", "IsFlowSensor");

          UpdateColumnWithDefValue("EquipType", "IsExpenseWeightSensor", DBColumnType.Boolean, false, 0, db, false);
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 7)) == -1)
        {
          // Values in IsExpanseVolumeSensor are not copied; the new IsExpenseVolumeSensor column
          // starts from its default of false.
          DropColumn("EquipType", "IsExpanseVolumeSensor");

          UpdateColumnWithDefValue("EquipType", "IsExpenseVolumeSensor", DBColumnType.Boolean, false, 0, db, false);

          if (!ExistTable("EquipTypeModification"))
          {
            var tbl = new DBTable("EquipTypeModification");
            AddPrimaryKey(tbl, "Id");
            AddColumn(tbl, "Id", DBColumnType.Int32, false, 0, true);
            // Column names taken with nameof follow the EquipTypeModification property names, so
            // renaming a property changes the name of the column created here.
            AddColumn(tbl, nameof(EquipTypeModification.EquipTypeId), DBColumnType.Int32, false, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Guid), DBColumnType.String, false, 36, false);
            AddColumn(tbl, nameof(EquipTypeModification.IsSystem), DBColumnType.Boolean, false, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Name), DBColumnType.String, false, 80, false);
            AddColumn(tbl, nameof(EquipTypeModification.NominalDiameter), DBColumnType.Int32, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.AccuracyClass), DBColumnType.String, true, 4, false);
            AddColumn(tbl, nameof(EquipTypeModification.RelativeAccuracy), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Tmin), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Tmax), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Pmin), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Pmax), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Gvmin), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Gvmax), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Gmmin), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, nameof(EquipTypeModification.Gmmax), DBColumnType.Double, true, 0, false);
            AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, 0, false);
            CreateTable(tbl);
          }
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 8)) == -1)
        {
          UpdateColumn("MeasureScheme", "SystemNodeId", DBColumnType.Int32, true, 0);
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 9)) == -1)
        {
          UpdateColumn("Equip", "EquipTypeModificationId", DBColumnType.Int32, true, 0);
          UpdateColumn("Equip", "TimeLastChecking", DBColumnType.DateTime, true, 0);
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 10)) == -1)
        {
          // Each row gives a table name followed by the columns in it to convert to Double. A
          // table with one listed column, such as Table_Mercury230_Present_Profile, gets a single
          // change.
          var list = new[]
                     {
                       new[] { "Table_SPG741_Present_Hour", "P1", "t1", "P2", "t2" },
                       new[] { "Table_SPG741_Present_Day", "P1", "t1", "P2", "t2" },
                       new[] { "Table_SPG741_Present_Month", "P1", "t1", "P2", "t2" },

                       new[] { "Table_Mercury230_Present_Profile", "Tинт" },

                       new[] { "Table_SET4TM03_Present_Profile1", "Tинт" },

                       new[] { "Table_TV7_Present_Hour",
                               "ВНР_ТВ1", "ВОС_ТВ1", "ВНР_ТВ2", "ВОС_ТВ2", "TрабСеть", "TрабДисп", "TбезПит" },
                       new[] { "Table_TV7_Present_Day",
                               "ВНР_ТВ1", "ВОС_ТВ1", "ВНР_ТВ2", "ВОС_ТВ2", "TрабСеть", "TрабДисп", "TбезПит", "ВНР_ТВ1_итог", "ВНР_ТВ1_итог_Total", "ВОС_ТВ1_итог", "ВОС_ТВ1_итог_Total", "TVmin_ТВ1_итог", "TVmin_ТВ1_итог_Total", "TVmax_ТВ1_итог", "TVmax_ТВ1_итог_Total", "Tdt_ТВ1_итог", "Tdt_ТВ1_итог_Total", "TбезПит_ТВг1_итог", "TбезПит_ТВг1_итог_Total", "Ttнеиспр_ТВ1_итог", "Ttнеиспр_ТВ1_итог_Total", "ВНР_ТВ2_итог", "ВНР_ТВ2_итог_Total", "ВОС_ТВ2_итог", "ВОС_ТВ2_итог_Total", "TVmin_ТВ2_итог", "TVmin_ТВ2_итог_Total", "TVmax_ТВ2_итог", "TVmax_ТВ2_итог_Total", "Tdt_ТВ2_итог", "Tdt_ТВ2_итог_Total", "TбезПит_ТВг2_итог", "TбезПит_ТВг2_итог_Total", "Ttнеиспр_ТВ2_итог", "Ttнеиспр_ТВ2_итог_Total", "TрабСеть_итог", "TрабСеть_итог_Total", "TрабДисп_итог", "TрабДисп_итог_Total", "TбезПит_итог", "TбезПит_итог_Total" },
                       new[] { "Table_TV7_Present_Month",
                               "ВНР_ТВ1", "ВОС_ТВ1", "ВНР_ТВ2", "ВОС_ТВ2", "TрабСеть", "TрабДисп", "TбезПит" },

                       new[] { "Table_VKT_7_Present_Hour",
                               "ВНР_Тв1", "ВОС_Тв1", "TНС_Тв1", "ВНР_Тв2", "ВОС_Тв2", "TНС_Тв2" },
                       new[] { "Table_VKT_7_Present_Day",
                               "ВНР_Тв1", "ВОС_Тв1", "TНС_Тв1", "ВНР_Тв2", "ВОС_Тв2", "TНС_Тв2" },
                       new[] { "Table_VKT_7_Present_Month",
                               "ВНР_Тв1", "ВОС_Тв1", "TНС_Тв1", "ВНР_Тв2", "ВОС_Тв2", "TНС_Тв2", "ВНР_Тв1_итог_Total", "ВОС_Тв1_итог_Total", "TНС_Тв1_итог_Total", "ВНР_Тв2_итог_Total", "ВОС_Тв2_итог_Total", "TНС_Тв2_итог_Total" },
                     };

          // The provider's command timeout is saved and set to 0 for the conversions. The finally
          // block restores it even when a conversion throws.
          var timeOut = SyncInfo.Provider.CommandTimeOut;
          try
          {
            SyncInfo.Provider.CommandTimeOut = 0;

            foreach (var entry in list)
            {
              // A table missing from the database is skipped along with all of its listed columns.
              if (ExistTable(entry[0]))
              {
                foreach (var fieldName in entry.Skip(1))
                {
                  // The progress subtext names the table and field being converted, and the
                  // finally block clears it.
                  Sync.progressInfo.SetProgressSubText($@"Таблица: ""{entry[0]}"", поле: ""{fieldName}""");
                  UpdateColumn(entry[0], fieldName, DBColumnType.Double, true, 0);
                }
              }
            }
          }
          finally
          {
            SyncInfo.Provider.CommandTimeOut = timeOut;
            Sync.progressInfo.SetProgressSubText("");
          }
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 21, 11)) == -1)
        {
          // NodeEquip and SymbolSchemeEquip are created with Id and two link columns only, without
          // the RowVersion column that the other new tables get.
          if (!ExistTable("NodeEquip"))
          {
            var tbl = new DBTable("NodeEquip");
            AddPrimaryKey(tbl, "Id");
            AddColumn(tbl, "Id", DBColumnType.Int32, false, 0, true);
            AddColumn(tbl, nameof(NodeEquip.NodeId), DBColumnType.Int32, false, 0, false);
            AddColumn(tbl, nameof(NodeEquip.EquipId), DBColumnType.Int32, false, 0, false);
            CreateTable(tbl);
          }

          if (!ExistTable("SymbolScheme"))
          {
            var tbl = new DBTable("SymbolScheme");
            AddPrimaryKey(tbl, "Id");
            AddColumn(tbl, "Id", DBColumnType.Int32, false, 0, true);
            AddColumn(tbl, nameof(SymbolScheme.Name), DBColumnType.String, false, 200, false);
            // EquipId is a literal here while the other SymbolScheme columns use nameof, so only
            // the nameof names follow property renames.
            AddColumn(tbl, "EquipId", DBColumnType.Int32, true, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.EquipTypeId), DBColumnType.Int32, true, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.MeasureSchemeId), DBColumnType.Int32, true, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.SchemeId), DBColumnType.Int32, true, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.DataSource), DBColumnType.Int32, false, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.PurposeGroup), DBColumnType.Int32, false, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.Template), DBColumnType.ByteArray, false, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.Crc), DBColumnType.Int32, false, 0, false);
            AddColumn(tbl, nameof(SymbolScheme.Guid), DBColumnType.String, false, 36, false);
            AddColumn(tbl, nameof(SymbolScheme.IsSystem), DBColumnType.Boolean, false, 0, false);
            AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, 0, false);
            CreateTable(tbl);
          }

          if (!ExistTable("SymbolSchemeEquip"))
          {
            var tbl = new DBTable("SymbolSchemeEquip");
            AddPrimaryKey(tbl, "Id");
            AddColumn(tbl, "Id", DBColumnType.Int32, false, 0, true);
            AddColumn(tbl, nameof(SymbolSchemeEquip.SymbolSchemeId), DBColumnType.Int32, false, 0, false);
            AddColumn(tbl, nameof(SymbolSchemeEquip.EquipId), DBColumnType.Int32, false, 0, false);
            CreateTable(tbl);
          }
        }
      }
    }

    #endregion

    #endregion
  }
}
