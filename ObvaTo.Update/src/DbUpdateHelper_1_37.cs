/*
 * Upgrades a database to version 1.37.28 during the AfterRemoveTriggersAndKeys sync step. Four
 * static threshold versions gate independent blocks that run in order. A block runs when
 * VspCompareTo of the database's old version against its threshold returns -1. The blocks retype
 * Set.IsCustomizing and clear statistics, create the UserAccessObject table, move per-equipment
 * tables from old type-code prefixes to new ones, and change SipAccount columns. All schema work
 * goes through base-helper methods that use SyncInfo's provider and cached table list.
 */
using System;
using System.Linq;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using ObvaTo.Data;

namespace ObvaTo.Update
{
	public class DbUpdateHelper_1_37 : DbUpdateHelper
	{
		public DbUpdateHelper_1_37(SyncBase syncBase, SyncWorkInfo syncInfo)
			: base(syncBase, syncInfo, new Version(1, 37, 28)) { }

		/// <summary>
		/// A database already at or above a threshold skips that block; for example, an old version
		/// of 1.37.14 runs only the 1.37.16 and 1.37.26 blocks.
		/// </summary>
		static Version dbVersionFixHasCustomizingType1 = new Version(1, 37, 1);
		static Version dbVersionUserAccessObject1 = new Version(1, 37, 13);
		static Version dbVersionFixMecorrIndexParamName1 = new Version(1, 37, 16);
		static Version dbVersionSipFix1 = new Version(1, 37, 26);

		public override void WorkStep(SyncOperationStepEnum step)
		{
			// The data layer and session are opened for every step and disposed at its end, even
			// when the switch does nothing for that step.
			using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
			using (Session ses = new Session(dataLayer))
			{
				switch (step)
				{
					case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
						{
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionFixHasCustomizingType1) == -1)
							{
								UpdateColumnWithDefValue("Set", "IsCustomizing", DBColumnType.Boolean, false, 0, dataLayer, false); // изменение размерности поля INT32 --> BOOLEAN

								DeleteCurrentStatisticForAllEquips(dataLayer);
							}

							// Creation is also skipped if the table already exists, so a database
							// that reports an older version but already holds the table is left as
							// is.
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionUserAccessObject1) == -1 && !ExistTable("UserAccessObject"))
							{
								DevExpress.Xpo.DB.DBTable table = new DevExpress.Xpo.DB.DBTable("UserAccessObject");
								AddPrimaryKey(table, "Id");
								AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
								AddColumn(table, "UserId", DBColumnType.Int32, false, 0, false);
								AddColumn(table, "ObjectType", DBColumnType.Byte, false, 0, false);
								AddColumn(table, "ObjectId", DBColumnType.Int32, false, 0, false);
								CreateTable(table);
							}

							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionFixMecorrIndexParamName1) == -1)
							{
								string[][] entries = new string[][]
								{
									new string[] { "Echo_R_03", @"Echo_R_03_1" }
									, new string[] { "Akron_02", @"Akron_02_2" }
								};

								foreach (string[] entry in entries)
								{
									// The key list is copied to an array first because renaming
									// tables can change the cached table list during the loop.
									// Tables of the types whose names extend the old one (the new
									// name among them) are not renamed.
									foreach (string ngLastTableName in SyncInfo.ExistDbTables.Keys.Where(c => c.StartsWith(@"Table_" + entry[0] + @"_") && !Enum.GetNames(typeof(EquipTypeCodeEnum)).Any(n => n.StartsWith(entry[0] + @"_") && c.StartsWith(@"Table_" + n + @"_"))).ToArray())
									{
										// With the entry Echo_R_03 and Echo_R_03_1, a table named
										// Table_Echo_R_03_X becomes Table_Echo_R_03_1_X.
										string ntLastTableName = ngLastTableName.Replace(@"Table_" + entry[0] + @"_", @"Table_" + entry[1] + @"_");

										if (ExistTable(ngLastTableName))
										{
											// A table that already holds the target name is first
											// moved to the first free name from _Wrong1 to
											// _Wrong999, so the old table can take that name; if
											// all 999 are taken, the upgrade throws.
											if (ExistTable(ntLastTableName))
											{
												bool done = false;
												for (int i = 1; i < 1000; ++i)
												{
													string ntWrongTableName = ntLastTableName + @"_Wrong" + i;
													if (ExistTable(ntWrongTableName))
														continue;
													RenameTable(ntLastTableName, ntWrongTableName);
													done = true;
													break;
												}
												if (!done)
													throw new InvalidOperationException();
											}
											RenameTable(ngLastTableName, ntLastTableName);
										}
									}
								}
							}
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionSipFix1) == -1)
							{
								// ProxyServer becomes a nullable string of length 80, and Expires
								// becomes a non-null Int32 with default value 180.
								UpdateColumn("SipAccount", "ProxyServer", DBColumnType.String, true, 80);
								UpdateColumnWithDefValue("SipAccount", "Expires", DBColumnType.Int32, false, 0, dataLayer, 180);
							}
						}
						break;
				}
			}
		}
	}
}
