/*
 * Checks whether the database behind an IVspProvider is a usable Взлет СП database, and how its
 * version compares with the one the program expects. The check first needs the storage to be
 * non-empty and to contain a systemproperty table of the expected shape. It then reads the
 * Db.Version, Product.Version, Db.State and Db.Source properties through an XPO session. Each
 * failed step returns early, with a status and a message in the shared result object. Any
 * exception becomes an Error status carrying the exception message.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	/// <summary>
	/// Класс для проверки версии базы
	/// </summary>
	public static class CheckDatabaseVersion
	{
		/// <summary>
		/// Проверить версию базы данных
		/// </summary>
		/// <param name="provider">Провайдер</param>
		/// <param name="forceDbVersion">Принудительно задать версию БД</param>
		/// <param name="forceDbState">Принудительно задать состояние БД</param>
		public static CheckDatabaseVersionResult Check(IVspProvider provider, Version forceDbVersion = null, int? forceDbState = null)
		{
			// The constructor starts the result with status None and no version, so every early
			// return reports only what was filled in up to that point.
			var result = new CheckDatabaseVersionResult();

			try
			{
				var tableNames = provider.GetStorageTablesList(false);

				if(tableNames.Length == 0)
				{
					result.CheckBaseStatus = CheckBaseVersionEnum.BaseIsEmpty;
					result.ErrorText = "Указанная база данных пустая.";
					return result;
				}

				// The table name is matched case-insensitively by lowercasing it; if no name
				// matches, FirstOrDefault yields null.
				var tableName = tableNames.FirstOrDefault(it => it.ToLowerInvariant() == "systemproperty");
				if(tableName == null)
				{
					result.CheckBaseStatus = CheckBaseVersionEnum.BaseNotAsoi;
					result.ErrorText = "Указанная база данных не является базой данных Взлет СП.";
					return result;
				}

				var dbTable = provider.GetDBTableFromBase(tableName);
				if(dbTable == null || dbTable.Columns.Count != 4 || !dbTable.Columns.Any(it => it.Name.ToLower() == "id") &&
					!dbTable.Columns.Any(it => it.Name.ToLower() == "name") && !dbTable.Columns.Any(it => it.Name.ToLower() == "value") &&
					!dbTable.Columns.Any(it => it.Name.ToLower() == "rowversion"))
				{
					result.CheckBaseStatus = CheckBaseVersionEnum.BaseNotAsoi;
					result.ErrorText = "Указанная база данных не является базой данных Взлет СП.";
					return result;
				}

				// These using blocks dispose the data layer and session on every return inside
				// them, early ones included.
				using(var datalayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
				{
					using(var session = new Session(datalayer))
					{
						var dbSystemProperty = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.Version");
						Version dbVersion;
						// A forced version only applies after a stored Db.Version exists and
						// parses, so forcing cannot turn a foreign database into a valid one.
						if(dbSystemProperty == null || !Version.TryParse(dbSystemProperty.Value, out dbVersion))
						{
							result.CheckBaseStatus = CheckBaseVersionEnum.BaseNotAsoi;
							result.ErrorText = "Указанная база данных не является базой данных Взлет СП.";
							return result;
						}

						if(forceDbVersion != null)
							dbVersion = forceDbVersion;

						result.DatabaseVersion = dbVersion;

						dbSystemProperty = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Product.Version");
						Version productVersion;
						if(dbSystemProperty != null && Version.TryParse(dbSystemProperty.Value, out productVersion))
							result.ProductVersion = productVersion;

						if(result.ProductVersion == null || result.ProductVersion.VspCompareTo(new Version(4, 0, 28, 3)) < 0)
						{
							result.CheckBaseStatus = CheckBaseVersionEnum.None;
							result.ErrorText = "Указанную базу данных требуется предварительно обновить при помощи дистрибутива Взлет СП (NetFramework) версии не ниже 4.0.28.3.";
							return result;
						}

						var state = 0;
						dbSystemProperty = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.State");
						// Db.State may be absent only when the database version compares equal to
						// 1.0, and state then stays 0. For example, 1.0 without Db.State passes,
						// but 2.0 without it is rejected.
						if(dbSystemProperty != null || dbVersion.VspCompareTo(new Version(1, 0)) != 0)
						{
							if(dbSystemProperty == null || !Int32.TryParse(dbSystemProperty.Value, out state))
							{
								result.CheckBaseStatus = CheckBaseVersionEnum.BaseNotAsoi;
								result.ErrorText = "Указанная база данных не является базой данных Взлет СП.";
								return result;
							}
						}

						dbSystemProperty = session.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.Source");
						Boolean src;
						if (dbSystemProperty != null && Boolean.TryParse(dbSystemProperty.Value, out src))
							result.IsSource = src;

						// The forced state replaces the stored one only after the stored value has
						// passed its presence and parse check.
						if(forceDbState != null)
							state = forceDbState.Value;
						
						if(state != 0)
						{
							result.CheckBaseStatus = CheckBaseVersionEnum.BaseUpdate;
							result.ErrorText = "Указанная база находится в процессе обновления.";
							return result;
						}

						// Only -1 and 0 have their own cases, so any other comparison result
						// becomes BaseVersionLarger. BaseIsOK is the only outcome that leaves
						// ErrorText null.
						switch(result.DatabaseVersion.VspCompareTo(VspGlobal.DatabaseVersion))
						{
							case -1:
							{
								result.CheckBaseStatus = CheckBaseVersionEnum.BaseVersionLess;
								result.ErrorText = "Указанная база данных имеет старую версию.";
							}
								break;
							case 0:
							{
								result.CheckBaseStatus = CheckBaseVersionEnum.BaseIsOK;
							}
								break;
							default:
							{
								result.CheckBaseStatus = CheckBaseVersionEnum.BaseVersionLarger;
								result.ErrorText = "Указанная база данных имеет более новую версию.";
							}
								break;
						}

						return result;
					}
				}
			}
			catch(Exception ex)
			{
				// DatabaseVersion, ProductVersion and IsSource keep whatever values were set
				// before the exception.
				result.CheckBaseStatus = CheckBaseVersionEnum.Error;
				result.ErrorText = ex.Message;
				return result;
			}
		}
	}

	public class CheckDatabaseConnectResult
	{
		public CheckDatabaseConnectEnum CheckDatabaseConnect;

		public string ErrorText;
	}
}
