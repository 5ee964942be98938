/*
 * Upgrades a database to version 1.38.16 during AfterRemoveTriggersAndKeys, running each block
 * whose threshold is above the database's old version, in ascending order. The blocks set a
 * default on CustomProperty.DisplayIn, drop or rename LoRa objects, and convert two max-power
 * columns to double in the Hour, Day and Month tables of matching schemes. They also clear MACH_1
 * data and statistics and reshape LoRaServer columns. Scheme rows are read through a session built
 * on a reflection dictionary derived from the cached Scheme schema, with the provider's command
 * timeout disabled meanwhile.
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
	public class DbUpdateHelper_1_38 : DbUpdateHelper
	{
		public DbUpdateHelper_1_38(SyncBase syncBase, SyncWorkInfo syncInfo)
			: base(syncBase, syncInfo, new Version(1, 38, 16)) { }

		static Version dbVersionEnergoFix1 = new Version(1, 38, 5);
		static Version dbVersionRemoveLoRa1 = new Version(1, 38, 9);
		static Version dbVersionLoRaRename1 = new Version(1, 38, 10);
		static Version dbVersionCalcEnergoMaxPower1 = new Version(1, 38, 11);
		static Version dbVersionMGP1 = new Version(1, 38, 12);
		static Version dbVersionLoRaServerNew = new Version(1, 38, 16);

		public override void WorkStep(SyncOperationStepEnum step)
		{
			// The dictionary is kept in a local so the Scheme class info can be built on the same
			// dictionary the data layer and session use.
			var reflectionDictionary = new ReflectionDictionary();
			using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(reflectionDictionary, SyncInfo.Provider))
			using (Session ses = new Session(dataLayer))
			{
				switch (step)
				{
					case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
						{
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionEnergoFix1) == -1)
							{
								UpdateColumnWithDefValue("CustomProperty", "DisplayIn", DBColumnType.Int32, false, 0, dataLayer, 1);
							}
							// Each drop and rename is guarded by an existence check, so a database
							// that lacks the object passes without error.
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionRemoveLoRa1) == -1)
							{
								if (ExistColumn("GroupConnection", "LoRaDevEUI"))
									DropColumn("GroupConnection", "LoRaDevEUI");
							}
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionLoRaRename1) == -1)
							{
								if (ExistTable("LoraServer"))
									RenameTable("LoraServer", "LoRaServer");
								if (ExistColumn("GroupConnection", "LoraServerId"))
									RenameColumn("GroupConnection", "LoraServerId", "LoRaServerId");
								if (ExistTable("LoRaMessage"))
									DropTable("LoRaMessage");
							}
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionCalcEnergoMaxPower1) == -1)
							{
								// The original timeout is saved here and restored in the finally
								// block, even if a column conversion throws.
								int cmdTimeout = SyncInfo.Provider.CommandTimeOut;
								try
								{
									SyncInfo.Provider.CommandTimeOut = 0;   //таймаут бесконечный на операции ниже

									string[] energoTableParts = new string[] { "Hour", "Day", "Month" };
									string[] energoCalcFields = new string[] { "ElectricMaxPowerActiveReverse", "ElectricMaxPowerReactiveReverse" };

									XPClassInfo ciScheme = reflectionDictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["Scheme"]);
									// The bitwise criteria selects schemes with bit 8 set:
									// SystemType 12 gives 12 & 8 = 8 and is selected, while 5
									// gives 0 and is not. ToArray loads every matching row before
									// any column is altered.
									foreach (XPBaseObject schemeRow in ses.GetObjects(ciScheme, CriteriaOperator.Parse("[SystemType] & 8 = 8"), null, 0, true, true).Cast<XPBaseObject>().ToArray())
									{
										// The Guid is parsed in hyphenated D format and rewritten
										// in N format as 32 hex digits without hyphens, giving
										// names such as Table_Scheme_G followed by those digits
										// and _Day. A string not in D format makes ParseExact
										// throw.
										string groupUnderStr = Guid.ParseExact((string)schemeRow.GetMemberValue("Guid"), "D").ToString("N");
										foreach (string energoEntityPart in energoTableParts)
										{
											string energoTableName = "Table_Scheme_G" + groupUnderStr + "_" + energoEntityPart;
											// A scheme whose table for a given period is missing
											// is skipped for that period only.
											if (ExistTable(energoTableName))
											{
												foreach (string capf in energoCalcFields)
												{
													//переконвертируем поля ElectricMaxPowerActiveReverse и ElectricMaxPowerReactiveReverse в double
													UpdateColumn(energoTableName, capf, DBColumnType.Double, true, 0);
												}
											}
										}
									}
								}
								finally
								{
									SyncInfo.Provider.CommandTimeOut = cmdTimeout;
								}
								// Runs after the finally block, so ES statistics are deleted only
								// when every conversion succeeded.
								DeletePresentStatistic(dataLayer, ObvaTo.Data.SchemeSystemTypeEnum.ES);
							}
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionMGP1) == -1)
							{
								DeletePresentData(SyncInfo.Provider, ObvaTo.Data.EquipTypeCodeEnum.MACH_1);
								DeletePresentStatistic(dataLayer, ObvaTo.Data.EquipTypeCodeEnum.MACH_1);
							}
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionLoRaServerNew) == -1)
							{
								// Type becomes a non-null Int32 with default 2, and Token becomes
								// a nullable string with size 0.
								UpdateColumnWithDefValue("LoRaServer", "Type", DBColumnType.Int32, false, 0, dataLayer, 2);
								UpdateColumn("LoRaServer", "Token", DBColumnType.String, true, 0);
							}
						}
						break;
				}
			}
		}
	}
}
