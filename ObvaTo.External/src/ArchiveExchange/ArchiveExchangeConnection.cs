/*
 * Reads and writes an archive exchange package in one of two forms, selected by the SourceType of
 * the object returned by whiVnpvU7(): a database reached through a VspDataSession, or a zip file
 * handled with DotNetZip. OpenSource opens the chosen source. LoadExternalData builds an
 * ArchiveExportData model from it, and ImportEquipTables adds one ArchiveChannel per stored
 * archive table, with row counts clipped to the requested depth. ReadArchiveTable and WriteTable
 * then move each table's rows as DataTables, and PersistExternalData writes the definitions
 * (equipment, connections, addresses, nodes, schemes) to the target. Every step dereferences
 * m_Session or m_ZipFile, so OpenSource must succeed first and CloseSource releases them;
 * m_Nullable, Content and the reset event carry one awaited response from the service event
 * handler back to WriteTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

using Ionic.Zip;

using ExternalModel;
using TimeRanges;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;
using ObvaTo.Data.Transport;
using ObvaTo.External;
using ObvaTo.External.ObvaTo4;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ArchiveExchange
{
	/// <summary>
	/// Connection used by the exchange framework through the overridden members; it holds
	/// per-source state only between OpenSource and CloseSource.
	/// </summary>
	internal class ArchiveExchangeConnection : ExternalConnectionBase<ExternalConnectionSettingsObvaTo4>
	{
		/// <summary>
		/// Open archive in File mode; null in Database mode and after CloseSource. WriteTable
		/// disposes it and opens a new instance after every saved part.
		/// </summary>
		ZipFile m_ZipFile;
		/// <summary>
		/// Database-mode session pair; SessionSpDef holds definitions and SessionSpData holds
		/// archive rows. OpenSource disposes any previous session before replacing it.
		/// </summary>
		VspDataSession<UnitOfWork, UnitOfWork> m_Session;
		/// <summary>
		/// Created in PersistExternalData only when the external data comes from a
		/// DispatcherConnection, and used there to insert measure schemes with fixed Ids; disposed
		/// at the end of that method and in CloseSource.
		/// </summary>
		VspClient m_DataClient;
		/// <summary>
		/// RequestId of the present-table request that WriteTable is waiting for; null means
		/// nothing is awaited, so OnReceiveDataService ignores every response.
		/// </summary>
		int? m_Nullable;
		/// <summary>
		/// Response captured by OnReceiveDataService for the awaited request, read by WriteTable
		/// after the wait returns.
		/// </summary>
		VspContentResponse Content;
		/// <summary>
		/// Auto-reset event: each Set releases exactly one WaitOne in WriteTable and the event then
		/// returns to the unsignalled state.
		/// </summary>
		AutoResetEvent m_ManualResetEvent;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ArchiveExchangeConnection(ExternalConnectionSettingsObvaTo4 c) : base(c)
		{
			// Starts unsignalled, so a wait blocks until OnReceiveDataService sees the matching
			// response.
			m_ManualResetEvent = new AutoResetEvent(false);
		}


		#region Methods

		/// <summary>
		/// Creates the writable archive at the configured FilePath with UTF-8 entry names; a
		/// ParallelDeflateThreshold of -1 turns off DotNetZip's parallel deflate, so entries are
		/// compressed on the calling thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		ZipFile CreateZipFile()
		{
			return new ZipFile(whiVnpvU7().FilePath, Encoding.UTF8) { ParallelDeflateThreshold = -1};
		}

		/// <summary>
		/// Returns true when the source is ready. Database mode returns false without opening
		/// anything if WEBx3HnA78() yields null. File mode opens for writing when the Write flag is
		/// set, otherwise reads an existing archive, which fails if the file is missing.
		/// Cancellation exceptions always propagate; other exceptions propagate only when
		/// throwException is true, and otherwise the result is false. A SourceType matching neither
		/// case returns true with nothing opened.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool OpenSource(bool throwException)
		{
			try
			{
				switch (whiVnpvU7().SourceType)
				{
					case ObvaTo4SourceTypeEnum.Database:
						if (whiVnpvU7().WEBx3HnA78() == null)
							return false;

						// Reopening disposes the previous session first, so its objects are not
						// kept alive alongside the new one.
						if (m_Session != null)
							m_Session.Dispose();
						m_Session = whiVnpvU7().WEBx3HnA78().CreateSessionBag(false);
						break;
					case ObvaTo4SourceTypeEnum.File:
						if (whiVnpvU7().Mode.HasFlag(ExternalConnectionModeEnum.Write))
							m_ZipFile = CreateZipFile();
						else
							m_ZipFile = ZipFile.Read(whiVnpvU7().FilePath, new ReadOptions{ Encoding = Encoding.UTF8 });
						break;
				}

				return true;
			}
			catch (Exception e)
			{
				if (VspCommonHelper.IsCancelException(e))
					throw;

				if (throwException)
					throw;

				return false;
			}
		}

		/// <summary>
		/// Disposes and nulls each resource independently, so it can be called repeatedly and a
		/// later OpenSource starts from a clean state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CloseSource()
		{
			if (m_ZipFile != null)
			{
				m_ZipFile.Dispose();
				m_ZipFile = null;
			}

			if (m_Session != null)
			{
				m_Session.Dispose();
				m_Session = null;
			}

			if (m_DataClient != null)
			{
				m_DataClient.Dispose();
				m_DataClient = null;
			}
		}

		/// <summary>
		/// Returns null when the File source has no index entry. In Database mode every definition
		/// row is read into memory and registered on the result. In both modes equipment whose
		/// serial number repeats within one equipment type is then flagged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ArchiveExportData LoadExternalData(ImportJob taskData)
		{
			ArchiveExportData externalData = null;

			ObvaTo4SourceTypeEnum sourceType = whiVnpvU7().SourceType;
			if (sourceType == ObvaTo4SourceTypeEnum.Database)
			{
				// Whole tables are materialised into hash sets, so each row is registered once and
				// later membership checks are cheap.
				var sysNodes = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbSystemNode>());
				var conns = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbGroupConnection>());
				var equips = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbEquip>());
				VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbEquipList>());
				VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbEquipListItem>());
				VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbSet>());
				var dbAddresses = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbAddress>());
				var dbNodes = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbNode>());
				var dbNodeEquips = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbNodeEquip>());
				var dbSchemes = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbMeasureScheme>());
				// Groups scheme params by their owning DbMeasureScheme; e.g. params p1 and p2 of
				// scheme A and p3 of scheme B give {A: [p1, p2], B: [p3]}.
				var schemeParams = m_Session.SessionSpDef.Query<DbMeasureSchemeParam>().ToArray().GroupBy(c => c.MeasureSchemeId).ToDictionary(c => c.Key, c => c.ToArray());

				// Adds the connection of each equipment row to the set, so every connection
				// referenced by equipment is registered even if the connection query did not
				// return it.
				foreach (var equip in equips)
					if (equip.GroupConnectionId != null)
						if (!conns.Contains(equip.GroupConnectionId))
							conns.Add(equip.GroupConnectionId);

				// Registration order is system nodes, connections, equipment, addresses, nodes,
				// node-equipment links, and measure schemes last.
				externalData = new ArchiveExportData(this);
				foreach (var dbSysNode in sysNodes) externalData.tffBBxhq20(dbSysNode);
				foreach (var dbConn in conns) externalData.tffBBxhq20(dbConn);
				foreach (var dbEquip in equips) externalData.tffBBxhq20(dbEquip);
				foreach (var dbAddress in dbAddresses) externalData.tffBBxhq20(dbAddress);
				foreach (var dbNode in dbNodes) externalData.tffBBxhq20(dbNode);
				foreach (var dbNodeEquip in dbNodeEquips) externalData.tffBBxhq20(dbNodeEquip);

				// Caches one ExternalScheme per DbScheme, so SchemeInfo is loaded from the file
				// store once per scheme. A scheme whose SchemeInfo loads as null is cached with a
				// null value, is not retried and is not added to externalData.Schemes.
				var schemes = new Dictionary<DbScheme, ExternalScheme>();
				foreach (var dbSchemeArchive in dbSchemes)
				{
					ExternalScheme baseExSchemeArchive;

					if (!schemes.TryGetValue(dbSchemeArchive.SchemeId, out baseExSchemeArchive))
					{
						var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbSchemeArchive.SchemeId));

						if (schemeInfo != null)
						{
							baseExSchemeArchive = new ExternalScheme();
							baseExSchemeArchive.Id = dbSchemeArchive.SchemeId.Id;
							baseExSchemeArchive.SchemeInfo = schemeInfo;
							externalData.Schemes.Add(baseExSchemeArchive.Id, baseExSchemeArchive);
						}

						schemes.Add(dbSchemeArchive.SchemeId, baseExSchemeArchive);
					}

					// Params are attached only while the measure scheme's TvpvDb0GxW() is still
					// Unknown and it owns at least one param row.
					var exMeasureScheme = (MeasureScheme)externalData.tffBBxhq20(dbSchemeArchive);
					if (exMeasureScheme.TvpvDb0GxW() == ErrorEnum.Unknown && schemeParams.TryGetValue(dbSchemeArchive, out var arrParams) && arrParams.Length > 0)
						foreach (var dbSchemeParam in arrParams)
						{
							SchemeChannelKey schemeChannelKey = null;
							if (dbSchemeParam.SchemeChannelId != null)
								schemeChannelKey = SchemeChannelKey.FormDbSchemeChannel(dbSchemeParam.SchemeChannelId);

							// A param row with no matching entry in the scheme description (same
							// common param and channel key) is skipped without any error being
							// recorded.
							if (exMeasureScheme.Scheme.SchemeInfo.FindParam((CommonParamEnum)dbSchemeParam.CommonParam, schemeChannelKey) is SchemeParamInfo schemeParamInfo)
							{
								var exMeasureSchemeParam = new MeasureSchemeParamEntry();
								exMeasureSchemeParam.Id = dbSchemeParam.Id;
								exMeasureSchemeParam.MeasureScheme = exMeasureScheme;
								exMeasureSchemeParam.SetSchemeParam(schemeParamInfo);

								externalData.XLaB4vrI0B().Add(exMeasureSchemeParam.Id, exMeasureSchemeParam);
								exMeasureScheme.Params.Add(exMeasureSchemeParam);

								// Archive and current measure params are resolved by name against
								// the equipment type's MeasureParams, but only when the equipment
								// is present, its status is Unknown and its type is set; names
								// that are not found leave the field unset.
								if (exMeasureScheme.Equip != null && exMeasureScheme.Equip.TvpvDb0GxW() == ErrorEnum.Unknown && exMeasureScheme.Equip.EquipType != null)
								{
									MeasureParam measureParam = null;
									if (!StringHelper.IsNullOrWhiteSpace(dbSchemeParam.ArchiveMeasureParam))
									{
										if (exMeasureScheme.Equip.EquipType.T8CgvEjhY5().MeasureParams.TryGetValue(dbSchemeParam.ArchiveMeasureParam, out measureParam))
											exMeasureSchemeParam.ParamArchive = measureParam;
									}

									if (!StringHelper.IsNullOrWhiteSpace(dbSchemeParam.CurrentMeasureParam))
									{
										if (exMeasureScheme.Equip.EquipType.T8CgvEjhY5().MeasureParams.TryGetValue(dbSchemeParam.CurrentMeasureParam, out measureParam))
											exMeasureSchemeParam.ParamCurrent = measureParam;
									}
								}

								// Resolves the node-equipment link by its Id in the collection
								// filled during registration above.
								if (dbSchemeParam.NodeEquipId != null)
									exMeasureSchemeParam.NodeEquip = externalData.NodeEquips[dbSchemeParam.NodeEquipId.Id];
							}
						}
				}
			}
			else if (sourceType == ObvaTo4SourceTypeEnum.File)
			{
				// The index entry's name comes from ArchiveExportData.kkIB9n1G5w(); a missing
				// entry leaves externalData null.
				var zipEntry = m_ZipFile[ArchiveExportData.kkIB9n1G5w()];
				if (zipEntry != null)
					using (var sr = zipEntry.OpenReader())
					using (var reader = new StreamReader(sr, Encoding.UTF8))
					using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreWhitespace = true }))
					{
						var xElement = XElement.Load(xmlReader);
						externalData = ArchiveExportData.oN0BIve6oL(this, xElement, taskData.GNsfUCIpap());
					}
			}

			// Duplicate-serial check: equipment is grouped by type, then by serial number with a
			// comparer chosen by that type's SerialNumberType, which defaults to Alphabetic when
			// T8CgvEjhY5() returns null.
			if (externalData != null)
			{
				foreach (var deviceGroup in externalData.Equips.Values.GroupBy(c => c.EquipType))
				{
					var serialNumberByType = deviceGroup.Key.T8CgvEjhY5()?.SerialNumberType ?? EquipSerialNumberTypeEnum.Alphabetic;
					foreach (var sameSerial in deviceGroup.GroupBy(c => c.SerialNumber, new SerialNumberEqualityComparer(serialNumberByType)))
					{
						var cntSameSerial = sameSerial.Count();
						// In a group of two or more, each item with a status value of zero or
						// below becomes DuplicateSerialNumber. For example, three same-type
						// devices with serial 123, one of which already has a positive status,
						// leave that one unchanged and mark the other two.
						if (cntSameSerial > 1)
							foreach (var device in sameSerial)
								if ((int)device.TvpvDb0GxW() <= 0) device.ihWvZbQAKj(ErrorEnum.DuplicateSerialNumber);
					}
				}
			}

			return externalData;
		}


		/// <summary>
		/// Converts the job's poll depth into a TimeRange on the table's timestamp grid. A
		/// PollDataTimeDepth gives start = local now minus Depth and no end. Any other non-null
		/// value is cast to PollDataTimeInterval and supplies both ends. Returns null when no depth
		/// is set or when the start falls outside ArchiveTimeStamp's Min/Max range; an out-of-range
		/// end only leaves the range open-ended.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		TimeRange GetDepthRange(ImportJob workPackage, ArchiveChannel item)
		{
			DateTime nowTime = DateTime.Now;
			DateTime? timeStart = null, timeEnd = null;
			if (workPackage.GetErrorLog().FgJNq2jptJ() != null)
			{
				if (workPackage.GetErrorLog().FgJNq2jptJ() is PollDataTimeDepth timeDepth)
					timeStart = nowTime - timeDepth.Depth;
				else
				{
					var timeInterval = (PollDataTimeInterval)workPackage.GetErrorLog().FgJNq2jptJ();
					timeStart = timeInterval.TimeStart;
					timeEnd = timeInterval.TimeEnd;
				}
			}

			ArchiveTimeStamp? timeStampStart = null;
			if (timeStart != null && ArchiveTimeStamp.MinTimeValue <= timeStart.Value && timeStart.Value <= ArchiveTimeStamp.MaxTimeValue)
			{
				timeStampStart = new ArchiveTimeStamp(item.A789m7RDWA().Span, timeStart.Value);

				// For tables with a RowConcurrency integrator the start moves back one step of the
				// table span. The step is skipped when the start is already on the first stamp
				// above MinTimeValue's stamp or below it, so the result never goes below the
				// minimum.
				if (item.A789m7RDWA().Integrators.Any(c => c.Type == TableIntegratorTypeEnum.RowConcurrency))
				{
					var minConcurrencyTimeStamp = new ArchiveTimeStamp(item.A789m7RDWA().Span, ArchiveTimeStamp.MinTimeValue);
					minConcurrencyTimeStamp++;
					if (timeStampStart >= minConcurrencyTimeStamp)
						timeStampStart--;
				}
			}

			ArchiveTimeStamp? timeStampEnd = null;
			if (timeEnd != null && ArchiveTimeStamp.MinTimeValue <= timeEnd.Value && timeEnd.Value <= ArchiveTimeStamp.MaxTimeValue)
				timeStampEnd = new ArchiveTimeStamp(item.A789m7RDWA().Span, timeEnd.Value);

			if (timeStampStart == null)
				return null;

			return new TimeRange(timeStampStart.Value, timeStampEnd);
		}



		/// <summary>
		/// Creates one ArchiveChannel per stored archive table that has rows, belongs to an archive
		/// type the job asks for, and whose equipment passes uGbvuNV5Y7() with status Unknown. Each
		/// channel's row count and intervals are clipped to GetDepthRange. The Database source
		/// reads table statistics from equipment properties; the File source uses the tables listed
		/// in the loaded data and resolves their entry names in the zip.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void ImportEquipTables(ImportJob workPackage)
		{
			var externalData = workPackage.ExternalData;

			var sourceType = whiVnpvU7().SourceType;
			if (sourceType == ObvaTo4SourceTypeEnum.Database)
			{
				// fdrV5hb7OW() is called here only when this connection is the one returned by
				// Oo1BlKpJJO().
				if (externalData.Oo1BlKpJJO() == this)
					externalData.fdrV5hb7OW();

				// Builds a name prefix from two string-table entries and the Main table type;
				// equipment properties whose Name starts with it hold per-table statistics.
				var naturalFilter = string.Format(StringTable.LkLDsFplfc(16264), StringTable.LkLDsFplfc(662), ArchiveTableTypeEnum.Main.ToString());
				var arcMains = m_Session.SessionSpDef.Query<DbEquipProperty>().Where(c => c.Name.StartsWith(naturalFilter)).ToList();
				foreach (var arcMain in arcMains)
				{
					var eqArcMain = PollDataTableStatistic.FromEquipProperty(arcMain);
					if (eqArcMain != null && eqArcMain.ExistRowCount > 0 && eqArcMain.ObjectKey.TableInfo != null && workPackage.GetErrorLog().x3WNImuHYQ().Contains(eqArcMain.ObjectKey.TableInfo.GetArchiveType()))
					{
						var device = (IExternalEquip)externalData.o22BVx8rIl(arcMain.EquipId);
						if (device != null && device.uGbvuNV5Y7() && device.TvpvDb0GxW() == ErrorEnum.Unknown)
						{
							var exTableData = new ArchiveChannel();
							exTableData.Data = externalData;
							exTableData.WRLvrld6Ae(this);
							exTableData.Id = arcMain.Id;
							exTableData.Equip = device;
							exTableData.stY97L1WnX(eqArcMain.ObjectKey.ArchiveTableType);
							exTableData.tDu9r6Es9w(eqArcMain.ObjectKey.TableInfo);
							exTableData.a9DvsQcn4G(true);
							exTableData.NYQ9kJ12Bt(new ArchiveTableSettings());

							// Clipping: with an end, the window is [start, end]. Without one, it
							// ends at the latest existing interval end at or after start, or is
							// the single stamp [start, start] if there is none. E.g. existing
							// [1..10] and [20..30] with start 5 and no end give window [5..30],
							// intersections [5..10] and [20..30], and the row count is the sum of
							// GetIntervalRowCount for both. A null range copies the stored
							// statistics unchanged.
							var depthRange = GetDepthRange(workPackage, exTableData);
							if (depthRange != null)
							{
								ArchiveTimeStampInterval intervalDepth;
								if (depthRange.TimeEnd.HasValue)
									intervalDepth = new ArchiveTimeStampInterval(depthRange.TimeStart, depthRange.TimeEnd.Value);
								else
								{
									ArchiveTimeStamp? maxTimeEnd = null;
									if (eqArcMain.ExistIntervals.Count > 0)
									{
										var timeEnds = eqArcMain.ExistIntervals.Select(c => c.TimeEnd).Where(c => c >= depthRange.TimeStart).ToArray();
										if (timeEnds.Length != 0)
											maxTimeEnd = timeEnds.Max();
									}
									intervalDepth = new ArchiveTimeStampInterval(depthRange.TimeStart, maxTimeEnd ?? depthRange.TimeStart);
								}

								foreach (var existInterval in eqArcMain.ExistIntervals)
								{
									var interval = intervalDepth.GetIntersection(existInterval);
									if (interval != null)
									{
										exTableData.Rqy9FwnUWq().ExistRowCount += ArchiveTimeStamp.GetIntervalRowCount(interval.TimeStart, interval.TimeEnd);
										exTableData.Rqy9FwnUWq().ExistIntervals.Add(interval);
									}
								}
							}
							else
							{
								exTableData.Rqy9FwnUWq().ExistRowCount = eqArcMain.ExistRowCount;
								exTableData.Rqy9FwnUWq().ExistIntervals.AddRange(eqArcMain.ExistIntervals);
							}

							// The channel is registered both in the data's EquipTables by Id and
							// in the equipment's own list from ojmVEDsenK().
							externalData.EquipTables.Add(exTableData.Id, exTableData);
							exTableData.Equip.ojmVEDsenK().Add(exTableData);
						}
					}
				}
			}
			else if (sourceType == ObvaTo4SourceTypeEnum.File)
			{
				// Unlike the Database branch, the File branch calls fdrV5hb7OW() unconditionally.
				externalData.fdrV5hb7OW();

				foreach (var trSpDataTable in externalData.ASBBKeHlZj())
				{
					var eqArcMain = trSpDataTable.Rqy9FwnUWq();
					if (eqArcMain != null && eqArcMain.ExistRowCount > 0 && trSpDataTable.A789m7RDWA() != null)
					{
						var archiveType = trSpDataTable.A789m7RDWA().GetArchiveType();
						if (workPackage.GetErrorLog().x3WNImuHYQ().Contains(archiveType) && trSpDataTable.Equip != null && trSpDataTable.Equip.uGbvuNV5Y7() && trSpDataTable.Equip.TvpvDb0GxW() == ErrorEnum.Unknown)
						{
							var exTableData = new ArchiveChannel();
							exTableData.Data = trSpDataTable.Data;
							exTableData.WRLvrld6Ae(trSpDataTable.MKivmqqgCL());
							exTableData.Id = trSpDataTable.Id;
							exTableData.Equip = trSpDataTable.Equip;
							exTableData.stY97L1WnX(trSpDataTable.n7C98ub7vT());
							exTableData.tDu9r6Es9w(trSpDataTable.A789m7RDWA());
							exTableData.a9DvsQcn4G(true);

							// A recorded TableName wins. Otherwise the current standard name is
							// tried, then each old name of the equipment type code; a name is
							// accepted only if some zip entry path starts with the display name
							// built from the equipment Id and that name. Old names are checked
							// without stopping at the first hit, so the last matching old name is
							// kept. If nothing matches, TableName stays empty and ReadArchiveTable
							// falls back to the standard name.
							if (!StringHelper.IsNullOrWhiteSpace(trSpDataTable.TableName))
								exTableData.TableName = trSpDataTable.TableName;
							else
							{
								var tableName = EquipTypeInfo.GetArchiveTableName(exTableData.A789m7RDWA(), ArchiveTableTypeEnum.Main);
								var displayName = string.Format(StringTable.LkLDsFplfc(16180), exTableData.Equip.Id, tableName).ToLowerInvariant();
								foreach (var zipEntry in m_ZipFile.Entries)
								{
									// Entry paths are normalised to backslashes and lower case so
									// they compare with the lower-cased display name whichever
									// separator the archive used.
									if (zipEntry.FileName.Replace('/', '\\').ToLowerInvariant().StartsWith(displayName))
									{
										exTableData.TableName = tableName;
										break;
									}
								}

								if (StringHelper.IsNullOrWhiteSpace(exTableData.TableName) && EquipTypeHelper.EquipTypeOldNames.TryGetValue(exTableData.Equip.EquipType.Code, out var oldNames))
								{
									foreach (var oldName in oldNames)
									{
										var tableNameOld = string.Format(StringTable.LkLDsFplfc(16226), oldName, exTableData.n7C98ub7vT().ToString(), exTableData.A789m7RDWA().Postfix);
										displayName = string.Format(StringTable.LkLDsFplfc(16180), exTableData.Equip.Id, tableNameOld).ToLowerInvariant();
										foreach (var zipEntry in m_ZipFile.Entries)
										{
											if (zipEntry.FileName.Replace('/', '\\').ToLowerInvariant().StartsWith(displayName))
											{
												exTableData.TableName = tableNameOld;
												break;
											}
										}
									}
								}
							}

							// From here the File branch repeats the Database branch's depth
							// clipping, with the same worked behaviour.
							exTableData.NYQ9kJ12Bt(new ArchiveTableSettings());
							var depthRange = GetDepthRange(workPackage, exTableData);
							if (depthRange == null)
							{
								exTableData.Rqy9FwnUWq().ExistRowCount = eqArcMain.ExistRowCount;
								exTableData.Rqy9FwnUWq().ExistIntervals.AddRange(eqArcMain.ExistIntervals);
							}
							else
							{
								ArchiveTimeStampInterval intervalDepth;
								if (depthRange.TimeEnd.HasValue)
									intervalDepth = new ArchiveTimeStampInterval(depthRange.TimeStart, depthRange.TimeEnd.Value);
								else
								{
									ArchiveTimeStamp? maxTimeEnd = null;
									if (eqArcMain.ExistIntervals.Count > 0)
									{
										var timeEnds = eqArcMain.ExistIntervals.Select(c => c.TimeEnd).Where(c => c >= depthRange.TimeStart).ToArray();
										if (timeEnds.Length != 0)
											maxTimeEnd = timeEnds.Max();
									}
									intervalDepth = new ArchiveTimeStampInterval(depthRange.TimeStart, maxTimeEnd ?? depthRange.TimeStart);
								}

								foreach (var existInterval in eqArcMain.ExistIntervals)
								{
									var interval = intervalDepth.GetIntersection(existInterval);
									if (interval != null)
									{
										exTableData.Rqy9FwnUWq().ExistRowCount += ArchiveTimeStamp.GetIntervalRowCount(interval.TimeStart, interval.TimeEnd);
										exTableData.Rqy9FwnUWq().ExistIntervals.Add(interval);
									}
								}
							}

							externalData.EquipTables.Add(exTableData.Id, exTableData);
							exTableData.Equip.ojmVEDsenK().Add(exTableData);
						}
					}
				}
			}
		}


		/// <summary>
		/// Returns the rows of one channel, or of one part of it, as a DataTable, or null when the
		/// item is not an ArchiveChannel or the data is absent. The File source deserialises a zip
		/// entry and then drops rows outside the depth range. The Database source builds the column
		/// schema from the XPO class metadata and loads the matching rows page by page.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override DataTable ReadArchiveTable(ImportJob workPackage, ArchiveQuery item, int? partNumber)
		{
			DataTable dataTable = null;

			ArchiveChannel equipTable = null;
			var sourceType = whiVnpvU7().SourceType;
			if (sourceType == ObvaTo4SourceTypeEnum.File)
			{
				if (item is ArchiveChannel)
				{
					equipTable = (ArchiveChannel)item;
					var tableName = !StringHelper.IsNullOrWhiteSpace(equipTable.TableName) ? equipTable.TableName : EquipTypeInfo.GetArchiveTableName(equipTable.A789m7RDWA(), ArchiveTableTypeEnum.Main);
					// The entry name combines equipment Id, table name and part number through
					// xdHBgAtFI5, the same call WriteTable uses, so parts written there are found
					// here.
					var zipEntry = m_ZipFile[ArchiveExportData.xdHBgAtFI5(equipTable.Equip.Id, tableName, partNumber)];
					if (zipEntry != null)
						using (var sr = zipEntry.OpenReader())
						using (var reader = new StreamReader(sr, Encoding.UTF8))
						using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
						{
							dataTable = new DataTable(tableName);
							dataTable.ReadXml(xmlReader);

							var timeStampColumn = dataTable.Columns[StringTable.LkLDsFplfc(16282)];
							if (dataTable.Rows.Count > 0 && timeStampColumn != null)
							{
								var depthRange = GetDepthRange(workPackage, equipTable);
								if (depthRange != null)
								{
									var depthMin = depthRange.TimeStart.ToInt();
									// With an open-ended range depthMax is null, and the lifted
									// comparison depthMax < timeStamp is then false, so only the
									// lower bound removes rows.
									var depthMax = depthRange.TimeEnd?.ToInt();

									dataTable.BeginLoadData();
									// Rows are snapshotted into an array so deleting them does not
									// alter the collection being walked; AcceptChanges then
									// removes the deleted rows for good.
									foreach (var dataRow in dataTable.Rows.Cast<DataRow>().ToArray())
									{
										var timeStamp = dataRow.Field<int>(timeStampColumn);
										if (timeStamp < depthMin || depthMax < timeStamp)
											dataRow.Delete();
									}
									dataTable.AcceptChanges();
									dataTable.EndLoadData();
								}
							}
						}
				}
			}
			else if (sourceType == ObvaTo4SourceTypeEnum.Database)
			{
				if (item is ArchiveChannel)
				{
					equipTable = (ArchiveChannel)item;

					var archiveType = ArchiveTableTypeEnum.Main;

					// Only stored members with a mapping field and no sub-members become columns,
					// so each column maps to one physical field.
					var sysArchiveTable = equipTable.A789m7RDWA().GetXPClassInfo(m_Session, archiveType);
					var notNullFields = VspDataHelper.GetNotNullFiledNames(sysArchiveTable);
					var storageFields = sysArchiveTable.Members.Where(c => c.MappingField != null && c.SubMembers.Count == 0).ToList();

					dataTable = new DataTable(EquipTypeInfo.GetArchiveTableName(equipTable.A789m7RDWA(), archiveType));
					var fieldMap = new Dictionary<XPMemberInfo, DataColumn>();
					var tableKeys = new List<DataColumn>();
					foreach (var field in storageFields)
					{
						int? stringSize = null;
						DataColumn dataColumn;
						// Strings and byte arrays take their length from SizeAttribute, or -1 when
						// there is none, and are nullable unless listed as not-null in the storage
						// metadata. Nullable value types use their underlying type and allow
						// nulls; plain value types never allow nulls.
						if (field.MemberType == typeof(string) || field.MemberType == typeof(byte[]))
						{
							var sizeAttribute = field.GetAttributeInfo(typeof(SizeAttribute)) as SizeAttribute;
							stringSize = sizeAttribute?.Size ?? -1;

							dataColumn = new DataColumn(field.MappingField, field.MemberType);
							dataColumn.AllowDBNull = !notNullFields.Contains(field.MappingField);
						}
						else
						{
							var nullableType = Nullable.GetUnderlyingType(field.MemberType);
							if (nullableType != null)
							{
								dataColumn = new DataColumn(field.MappingField, nullableType);
								dataColumn.AllowDBNull = true;
							}
							else
							{
								dataColumn = new DataColumn(field.MappingField, field.MemberType);
								dataColumn.AllowDBNull = false;
							}
						}

						// Length and the not-null flag are kept as column extended properties
						// under string-table keys, so they travel with the schema when the table
						// is serialised.
						if (stringSize != null)
							dataColumn.ExtendedProperties[StringTable.LkLDsFplfc(16304)] = stringSize.Value.ToString();
						if (dataColumn.AllowDBNull == false)
							dataColumn.ExtendedProperties[StringTable.LkLDsFplfc(16316)] = true;

						// Unspecified mode keeps DateTime values from being shifted by time-zone
						// conversion when the table is written or read as XML.
						if (dataColumn.DataType == typeof(DateTime))
							dataColumn.DateTimeMode = DataSetDateTime.Unspecified;

						dataTable.Columns.Add(dataColumn);
						fieldMap[field] = dataColumn;
						// EquipId and TimeStamp together form the primary key, so a duplicate pair
						// added to the table throws.
						if (field.Name == DbBaseArchive.Fields.EquipId.PropertyName || field.Name == DbBaseArchive.Fields.TimeStamp.PropertyName)
							tableKeys.Add(dataColumn);
					}

					if (tableKeys.Count > 0)
						dataTable.PrimaryKey = tableKeys.ToArray();


					if (VspDataHelper.StorageTableExists(m_Session.SessionSpData, sysArchiveTable))
					{
						var recordLimitFrom = 0;
						var recordLimit = 0;
						// Paging: part p of RowsAtPart n skips p*n rows and takes n. E.g. part 2
						// with 1000 rows per part returns rows 2000 to 2999. With no part number
						// both stay 0, and XPO treats a top count of 0 as no limit.
						if (partNumber != null && partNumber.Value >= 0 && equipTable.Data.RowsAtPart > 0)
						{
							recordLimitFrom = partNumber.Value * equipTable.Data.RowsAtPart;
							recordLimit = equipTable.Data.RowsAtPart;
						}

						var depthRange = GetDepthRange(workPackage, equipTable);

						// The filter is EquipId equality plus inclusive TimeStamp bounds; results
						// are sorted ascending by TimeStamp, so consecutive parts are ordered
						// slices.
						CriteriaOperator filter = new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipTable.Equip.Id), BinaryOperatorType.Equal);
						if (depthRange != null)
						{
							filter = CriteriaOperator.And(filter, new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(depthRange.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual));
							if (depthRange.TimeEnd != null)
								filter = CriteriaOperator.And(filter, new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(depthRange.TimeEnd.Value.ToInt()), BinaryOperatorType.LessOrEqual));
						}
						var sorting = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, SortingDirection.Ascending));
						var arrUpeData = m_Session.SessionSpData.GetObjects(sysArchiveTable, filter, sorting, recordLimitFrom, recordLimit, false, true).Cast<DbBaseArchive>().ToList();


						dataTable.BeginLoadData();
						foreach (var archive in arrUpeData)
						{
							var dataRow = dataTable.NewRow();
							foreach (var store in fieldMap)
								dataRow[store.Value] = store.Key.GetValue(archive) ?? DBNull.Value;
							dataTable.Rows.Add(dataRow);
						}
						dataTable.EndLoadData();
					}
				}
			}

			return dataTable;
		}



		/// <summary>
		/// Matches only by serial number and equipment type Guid; returns null when the type is
		/// missing, the serial is blank or nothing matches, and the first candidate when several
		/// do.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DbEquip FindMatchingEquip(IEnumerable<DbEquip> equips, IExternalEquip device)
		{
			if (device.EquipType != null)
			{
				if (!StringHelper.IsNullOrWhiteSpace(device.SerialNumber))
				{
					var sameEquips = EquipTypeHelper.FindEquips(equips, device.SerialNumber, device.EquipType.Guid);
					if (sameEquips.Count > 0)
						return sameEquips[0];
				}
			}

			return null;
		}

		/// <summary>
		/// Connections of an adapter group match on group and AdapterId. Asev and Assv types then
		/// require the same family, which can yield null even though other candidates exist; any
		/// other type takes the first candidate. Connections without an adapter group match on
		/// address and port, and only a single unambiguous match is returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DbGroupConnection FindGroupConnection(IEnumerable<DbGroupConnection> conns, ConnectionGroup c)
		{
			var connType = ConnectionTypeHelper.FindConnectionType(c.Type);
			if (connType.AdapterGroup != ConnectionAdapterGroupEnum.None)
			{
				var dbConnsSameAdapter = ConnectionTypeHelper.FindAdapterConnections(conns, connType.AdapterGroup, c.AdapterId, null, null);
				if (dbConnsSameAdapter.Count > 0)
				{
					if (ConnectionTypeHelper.IsAsevType(c.Type))
						return dbConnsSameAdapter.FirstOrDefault(conn => ConnectionTypeHelper.IsAsevType((ConnectionTypeEnum)conn.Type));
					if (ConnectionTypeHelper.IsAssvType(c.Type))
						return dbConnsSameAdapter.FirstOrDefault(conn => ConnectionTypeHelper.IsAssvType((ConnectionTypeEnum)conn.Type));

					return dbConnsSameAdapter[0];
				}
			}
			else
			{
				var dbSameGroupConnections = ConnectionTypeHelper.FindConnections(conns, c.jRigkpy8iJ(), ConnectionTypeCompareEnum.CompareAddressAndPort);
				if (dbSameGroupConnections.Count == 1)
					return dbSameGroupConnections[0];
			}

			return null;
		}

		/// <summary>
		/// A newly created connection is only added to the session; the caller's CommitChanges
		/// stores it. The lookup queries the whole connection table on each call, so a connection
		/// added earlier in the session can be found again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		DbGroupConnection GetOrCreateGroupConnection(ConnectionGroup c, DbSystemNode systemNode)
		{
			var dbConn = FindGroupConnection(m_Session.SessionSpDef.Query<DbGroupConnection>(), c);
			if (dbConn == null)
			{
				dbConn = new DbGroupConnection(m_Session.SessionSpDef);
				dbConn.SystemNodeId = systemNode;
				dbConn.Type = (int)c.Type;
				dbConn.Name = c.Name;
				dbConn.NetworkAddress = c.NetworkAddress;
				dbConn.NetworkPort = c.NetworkPort;
				dbConn.AdapterId = c.AdapterId;
				dbConn.AdapterPassword = c.AdapterPassword;
				dbConn.PhoneNumber = c.PhoneNumber;
				dbConn.PhoneIMEI = c.PhoneIMEI;
				dbConn.ComPort = c.ComPort;
				dbConn.ComSpeed = c.ComSpeed;
				dbConn.Properties = c.Properties;
				dbConn.RxDelay = c.RxDelay;
				dbConn.TimeOut = c.TimeOut;
				dbConn.IsAlone = c.IsAlone;
			}

			return dbConn;
		}


		/// <summary>
		/// Fills creation and edit times only where the database value is empty, so existing
		/// timestamps are never overwritten.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void CopyEquipTimes(DbEquip dbEquip, IExternalEquip c)
		{
			if (dbEquip.TimeCreateUtc == null) if (c.JL4VCufH7Y() != null) dbEquip.TimeCreateUtc = c.JL4VCufH7Y();
			if (dbEquip.TimeLastEditUtc == null) if (c.A0UVP2H1ko() != null) dbEquip.TimeLastEditUtc = c.A0UVP2H1ko();
		}


		/// <summary>
		/// Resolves the parent chain first through recursion, so a new address always gets its
		/// parent row. Siblings match on the same parent and a name compared case-insensitively
		/// with CultureRu. New rows go into dbAddresses, so later addresses in the same run find
		/// them instead of duplicating them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		DbAddress GetOrCreateAddress(ref HashSet<DbAddress> dbAddresses, Address exAddress)
		{
			if (exAddress.TFKvtTKCYl() is DbAddress dbAddress)
				return dbAddress;

			var dbAddressParent = exAddress.Address != null ? GetOrCreateAddress(ref dbAddresses, exAddress.Address) : null;

			dbAddress = dbAddresses.FirstOrDefault(c => c.AddressId == dbAddressParent && c.Name.ToLower(VspGlobal.CultureRu) == exAddress.Name.ToLower(VspGlobal.CultureRu));
			if (dbAddress == null)
			{
				dbAddress = new DbAddress(m_Session.SessionSpDef);
				dbAddress.AddressId = dbAddressParent;
				dbAddress.Name = exAddress.Name;
				dbAddress.Type = exAddress.Type;
				dbAddress.Hidden = exAddress.Hidden;
				dbAddresses.Add(dbAddress);
			}
			exAddress.m88v2WILO2(dbAddress);

			return dbAddress;
		}

		/// <summary>
		/// Compares against the other schemes on the same node, excluding the scheme's own row. The
		/// suffix is rebuilt from the original name each time: if Heat is taken it tries Heat +
		/// (2672) + 2 + (2680), then the same with 3, and so on until the name is free.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		string GetUniqueMeasureSchemeName(HashSet<DbMeasureScheme> dbSchemes, MeasureScheme exMeasureScheme)
		{
			var dbMeasureScheme = (DbMeasureScheme)exMeasureScheme.TFKvtTKCYl();

			int postfixNumber = 2;
			var arrSchemes = dbSchemes.Where(c => (dbMeasureScheme == null || c.Id != dbMeasureScheme.Id) && c.NodeId.Id == ((DbNode)exMeasureScheme.Node.TFKvtTKCYl()).Id).ToArray();
			var measureSchemeName = exMeasureScheme.Name;
			while (arrSchemes.FirstOrDefault(c => c.Name.ToLower(VspGlobal.CultureRu) == measureSchemeName.ToLower(VspGlobal.CultureRu)) != null)
				measureSchemeName = exMeasureScheme.Name + StringTable.LkLDsFplfc(2672) + postfixNumber++ + StringTable.LkLDsFplfc(2680);

			return measureSchemeName;
		}

		/// <summary>
		/// XPO references must belong to the target session, so node, scheme and node-equipment
		/// rows loaded elsewhere are cloned into it before assignment. The returned scheme is not
		/// yet saved.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		DbMeasureScheme CreateMeasureScheme(Session session, MeasureScheme c, string p)
		{
			var dbNode = (DbNode)c.Node.TFKvtTKCYl();
			if (dbNode.Session != session)
				dbNode = VspDataHelper.CloneObject(session, dbNode);

			var dbSchemeArchive = (DbScheme)c.Scheme.TFKvtTKCYl();
			if (dbSchemeArchive.Session != session)
				dbSchemeArchive = VspDataHelper.CloneObject(session, dbSchemeArchive);

			var dbNodeEquip = (DbNodeEquip)c.NodeEquip?.TFKvtTKCYl();
			if (dbNodeEquip != null && dbNodeEquip.Session != session)
				dbNodeEquip = VspDataHelper.CloneObject(session, dbNodeEquip);

			var dbMeasureScheme = new DbMeasureScheme(session);
			dbMeasureScheme.NodeId = dbNode;
			dbMeasureScheme.SchemeId = dbSchemeArchive;
			dbMeasureScheme.NodeEquipId = dbNodeEquip;
			dbMeasureScheme.Name = p;
			dbMeasureScheme.Note = c.Note;
			dbMeasureScheme.Events = c.Events;
			dbMeasureScheme.TimeStart = c.TimeStart;
			dbMeasureScheme.TimeEnd = c.TimeEnd;
			dbMeasureScheme.IsExclude = c.IsExclude;
			dbMeasureScheme.IsWorkInSummer = c.IsWorkInSummer;
			dbMeasureScheme.IsWorkInWinter = c.IsWorkInWinter;
			dbMeasureScheme.EquipSystemNumber = c.EquipSystemNumber;

			return dbMeasureScheme;
		}


		/// <summary>
		/// Writes the job's external items to the target. Database mode runs fixed stages,
		/// committing after each: equipment types, equipment with their connections, settings and
		/// assignments, remaining connections, addresses, nodes, node-equipment links, schemes, and
		/// measure schemes with their params. Items are processed only while their status value is
		/// negative, and successful ones get their database row through m88v2WILO2. File mode
		/// empties the zip and writes a fresh index entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void PersistExternalData(ImportJob workPackage)
		{
			var sourceType = whiVnpvU7().SourceType;
			if (sourceType == ObvaTo4SourceTypeEnum.Database)
			{
				var dbSystemNode = m_Session.SessionSpDef.GetObjectByKey<DbSystemNode>(workPackage.SystemNodeId);
				var connections = workPackage.aiefasNBv8().OfType<ConnectionGroup>().ToList();
				// Devices without a parent Equip come first, then every device with the same ones
				// ahead, so those appear twice. The ordering lets a parent's row exist by the time
				// a child is linked to it below.
				var devices = workPackage.aiefasNBv8().OfType<IExternalEquip>().Where(c => c.Equip == null).ToList();
				devices.AddRange(workPackage.aiefasNBv8().OfType<IExternalEquip>().OrderBy(c => c.Equip != null));

				foreach (var trDevType in workPackage.aiefasNBv8().OfType<EquipType>())
				{
					// Type Guids are formatted with a string-table format and lower-cased on both
					// sides for a case-insensitive match. A missing non-system type is created; a
					// missing system type throws.
					var devTypeGuid = trDevType.Guid.ToString(StringTable.LkLDsFplfc(2118)).ToLower();
					var dbDevType = m_Session.SessionSpDef.Query<DbEquipType>().FirstOrDefault(c => c.Guid.ToLower() == devTypeGuid);
					if (dbDevType == null)
					{
						if (!trDevType.IsSystem)
							dbDevType = new DbEquipType(m_Session.SessionSpDef)
							{
								Name = trDevType.Name,
								Category = trDevType.Category,
								Purpose = trDevType.Purpose,
								DriverFileName = trDevType.DriverFileName,
								IsSystem = trDevType.IsSystem,
								Code = (int)trDevType.Code,
								Guid = trDevType.Guid.ToString(StringTable.LkLDsFplfc(2118)),
								CheckingInterval = trDevType.CheckingInterval,
								IsTemperatureSensor = trDevType.IsTemperatureSensor,
								IsPressureSensor = trDevType.IsPressureSensor,
								IsExpenseVolumeSensor = trDevType.IsExpenseVolumeSensor,
								IsExpenseWeightSensor = trDevType.IsExpenseWeightSensor
							};
						else throw new Exception(StringTable.LkLDsFplfc(16334));
					}
					trDevType.m88v2WILO2(dbDevType);
				}

				foreach (var device in devices)
				{
					if ((int)device.TvpvDb0GxW() < 0)
					{
						var dbEquip = FindMatchingEquip(m_Session.SessionSpDef.Query<DbEquip>(), device);
						DbGroupConnection dbConn = null;

						DbSystemNode dbSysNode = null;
						if (dbEquip == null)
						{
							dbEquip = new DbEquip(m_Session.SessionSpDef);
							dbEquip.EquipTypeId = (DbEquipType)device.EquipType.TFKvtTKCYl();
							dbEquip.Name = device.Name;
							dbEquip.Note = device.Note;
							dbEquip.Properties = device.Properties;
							dbEquip.AutoGetUnits = device.AutoGetUnits;
							dbEquip.SerialNumber = device.SerialNumber;
							dbEquip.Password = device.Password;

							dbEquip.UserIdLastEdit = m_Session.SessionSpDef.GetObjectByKey<DbUser>(workPackage.GNsfUCIpap().UserId, true);
							var timeUtcNow = m_Session.SessionSpDef.GetSystemTimeUtc();
							dbEquip.TimeCreateUtc = device.JL4VCufH7Y() != null ? device.JL4VCufH7Y() : timeUtcNow;
							dbEquip.TimeLastEditUtc = device.A0UVP2H1ko() != null ? device.A0UVP2H1ko() : timeUtcNow;
						}

						// Если у прибора уже привязано соединение
						if (dbEquip.GroupConnectionId != null)
						{
							dbConn = dbEquip.GroupConnectionId;
							dbSysNode = dbConn.SystemNodeId;
						}
						else if (device.GroupConnection != null)
						{
							if (device.GroupConnection.TFKvtTKCYl() is DbGroupConnection)
							{
								dbConn = (DbGroupConnection)device.GroupConnection.TFKvtTKCYl();
								dbSysNode = dbConn.SystemNodeId;
							}
							else
							{
								dbConn = GetOrCreateGroupConnection(device.GroupConnection, dbSystemNode);
								dbSysNode = dbConn.SystemNodeId;
							}

							dbEquip.GroupConnectionId = dbConn;
							dbEquip.BusAddress = device.BusAddress;
							dbEquip.Protocol = device.Protocol;

							// The parent link is set only when the parent device already has a
							// DbEquip, which the device ordering above provides for parents that
							// were persisted first.
							if (device.Equip != null)
								if (device.Equip.TFKvtTKCYl() is DbEquip)
									dbEquip.EquipId = (DbEquip)device.Equip.TFKvtTKCYl();
						}

						CopyEquipTimes(dbEquip, device);

						// The editing user is stamped only when the session reports the equipment
						// as changed.
						if (m_Session.SessionSpDef.IsObjectToSave(dbEquip))
							dbEquip.UserIdLastEdit = m_Session.SessionSpDef.GetObjectByKey<DbUser>(workPackage.GNsfUCIpap().UserId, true);
						m_Session.SessionSpDef.CommitChanges();

						device.m88v2WILO2(dbEquip);

						if (dbConn != null)
						{
							// Проверяем, не нужно ли выставить признак занятости нескольких опросчиков
							if (dbConn.IsAlone)
								if (m_Session.SessionSpDef.Query<DbEquip>().Count(c => c.GroupConnectionId == dbConn) > 1)
								{
									dbConn.IsAlone = false;
									m_Session.SessionSpDef.CommitChanges();
								}

							if (device.GroupConnection != null && device.GroupConnection.TFKvtTKCYl() == null)
							{
								device.GroupConnection.m88v2WILO2(dbConn);
								device.GroupConnection.SystemNode.m88v2WILO2(dbSysNode);
							}

							if (device.GroupConnection != null && (int)device.GroupConnection.TvpvDb0GxW() < 0)
								device.GroupConnection.ihWvZbQAKj(ErrorEnum.Ok);
						}

						if (device.EquipSettings.Count > 0)
						{
							var eSettings = EquipSettingsInfo.LoadEquipSettings(dbEquip);
							foreach (var eSetting in device.EquipSettings)
								if (eSetting.TimeStart != DateTime.MinValue && eSetting.Count > 0)
									if (eSetting.TimeStart != EquipSettingsInfo.EquipSettingImportedTimeSp3 || !eSettings.Any(c => c.TimeStart != EquipSettingsInfo.EquipSettingImportedTimeSp3))
										EquipSettingsInfo.SaveEquipSettings(m_Session.SessionSpDef, dbEquip.Id, device.EquipType.T8CgvEjhY5(), eSetting, eSetting.TimeStart);
						}

						m_Session.SessionSpDef.CommitChanges();


						if (device.EquipAssigns.Count > 0)
							foreach (var exEquipAssign in device.EquipAssigns)
							{
								// Assignments are keyed by equipment and TimeStart, and their
								// fields by Name. TotalCounter is copied only when non-null, so a
								// missing value keeps the stored one.
								var dbEquipAssign = m_Session.SessionSpDef.Query<DbEquipAssign>().FirstOrDefault(c => c.EquipId == dbEquip && c.TimeStart == exEquipAssign.TimeStart);
								if (dbEquipAssign == null)
								{
									dbEquipAssign = new DbEquipAssign(m_Session.SessionSpDef);
									dbEquipAssign.EquipId = dbEquip;
									dbEquipAssign.TimeStart = exEquipAssign.TimeStart;
								}

								if (exEquipAssign.EquipAssignFields.Count > 0)
								{
									var arrDbEquipAssignField = m_Session.SessionSpDef.Query<DbEquipAssignField>().Where(c => c.EquipAssignId == dbEquipAssign).ToArray();
									foreach (var exEquipAssignField in exEquipAssign.EquipAssignFields)
									{
										var schemeParamField = arrDbEquipAssignField.FirstOrDefault(c => c.Name == exEquipAssignField.Name);
										if (schemeParamField == null)
										{
											schemeParamField = new DbEquipAssignField(m_Session.SessionSpDef);
											schemeParamField.EquipAssignId = dbEquipAssign;
											schemeParamField.Name = exEquipAssignField.Name;
										}

										if (exEquipAssignField.TotalCounter != null)
											schemeParamField.TotalCounter = exEquipAssignField.TotalCounter;
									}
								}
							}
						m_Session.SessionSpDef.CommitChanges();

						device.ihWvZbQAKj(ErrorEnum.Ok);
					}
				}


				// Handles connections not already written through a device, i.e. those still
				// unmapped with a negative status.
				foreach (var conn2 in connections)
				{
					if ((int)conn2.TvpvDb0GxW() < 0 && conn2.TFKvtTKCYl() == null)
					{
						var dbConn = GetOrCreateGroupConnection(conn2, dbSystemNode);
						m_Session.SessionSpDef.CommitChanges();

						conn2.m88v2WILO2(dbConn);
						conn2.ihWvZbQAKj(ErrorEnum.Ok);
					}
				}



				var addresses = workPackage.aiefasNBv8().OfType<Address>().ToList();
				if (addresses.Count > 0)
				{
					var dbAddresses = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbAddress>());
					foreach (var address in addresses)
						if ((int)address.TvpvDb0GxW() < 0)
							GetOrCreateAddress(ref dbAddresses, address);
					m_Session.SessionSpDef.CommitChanges();
				}


				var nodes = workPackage.aiefasNBv8().OfType<IExternalNode>().ToList();
				if (nodes.Count > 0)
				{
					foreach (var node in nodes)
						if ((int)node.TvpvDb0GxW() < 0)
						{
							DbAddress dbAddressOfNode = null;
							// A node whose address is not negative-status or has no database row
							// is skipped, so nodes are never written without their address.
							if (node.Address != null)
							{
								if ((int)node.Address.TvpvDb0GxW() >= 0 || node.Address.TFKvtTKCYl() == null)
									continue;

								dbAddressOfNode = (DbAddress)node.Address.TFKvtTKCYl();
							}

							// Nodes match on address and name compared with CultureRu; an existing
							// match is reused without updating its fields.
							var dbNode = m_Session.SessionSpDef.Query<DbNode>().FirstOrDefault(c => c.AddressId == dbAddressOfNode && c.Name.ToLower(VspGlobal.CultureRu) == node.Name.ToLower(VspGlobal.CultureRu));
							if (dbNode == null)
							{
								dbNode = new DbNode(m_Session.SessionSpDef);
								dbNode.AddressId = dbAddressOfNode;
								dbNode.Type = node.Type;
								dbNode.Name = node.Name;
								dbNode.Note = node.Note;
							}
							node.m88v2WILO2(dbNode);
						}
					m_Session.SessionSpDef.CommitChanges();
				}


				var exNodeEquips = workPackage.aiefasNBv8().OfType<EquipItem>().ToList();
				if (exNodeEquips.Count > 0)
				{
					foreach (var exNodeEquip in exNodeEquips)
						if ((int)exNodeEquip.TvpvDb0GxW() < 0)
						{
							// A link is written only when both its node and its equipment have a
							// non-positive status and a database row.
							if ((int)exNodeEquip.Node.TvpvDb0GxW() > 0 || exNodeEquip.Node.TFKvtTKCYl() == null)
								continue;
							if ((int)exNodeEquip.Equip.TvpvDb0GxW() > 0 || exNodeEquip.Equip.TFKvtTKCYl() == null)
								continue;

							var dbNode = (DbNode)exNodeEquip.Node.TFKvtTKCYl();
							var dbEquip = (DbEquip)exNodeEquip.Equip.TFKvtTKCYl();

							var dbNodeEquip = m_Session.SessionSpDef.Query<DbNodeEquip>().FirstOrDefault(c => c.NodeId == dbNode && c.EquipId == dbEquip);
							if (dbNodeEquip == null)
								dbNodeEquip = new DbNodeEquip(m_Session.SessionSpDef) { NodeId = dbNode, EquipId = dbEquip };

							exNodeEquip.m88v2WILO2(dbNodeEquip);
						}
					m_Session.SessionSpDef.CommitChanges();
				}

				// Схемы
				var schemes = workPackage.aiefasNBv8().OfType<ExternalScheme>().ToList();
				if (schemes.Count > 0)
				{
					foreach (var exScheme in schemes)
						if ((int)exScheme.TvpvDb0GxW() < 0 && exScheme.SchemeInfo != null)
						{
							DbScheme dbScheme = null;
							// Schemes are matched by Guid when they have one, otherwise by
							// case-insensitive name among non-system schemes. A new scheme's
							// description is saved into the file store of the new row.
							if (exScheme.SchemeInfo.Guid != Guid.Empty)
								dbScheme = SchemeHelper.GetScheme(m_Session.SessionSpDef, exScheme.SchemeInfo.Guid);
							else
								dbScheme = m_Session.SessionSpDef.Query<DbScheme>().FirstOrDefault(c => !c.IsSystem && c.Name.ToLower() == exScheme.SchemeInfo.Name.ToLower());
							if (dbScheme == null)
							{
								dbScheme = new DbScheme(m_Session.SessionSpDef);
								exScheme.SchemeInfo.Save(FileStore.FromDatabase(dbScheme));
							}
							exScheme.m88v2WILO2(dbScheme);
						}
					m_Session.SessionSpDef.CommitChanges();
				}

				if (m_DataClient != null)
					m_DataClient.Dispose();

				// The flag stays false unless the data comes from a DispatcherConnection; only
				// then is it read from E4SNxSUDNk() and a data client created. While true, measure
				// schemes keep their source Ids.
				var schemeParams = new bool();
				if (workPackage.ExternalData.Oo1BlKpJJO() is DispatcherConnection)
				{
					schemeParams = workPackage.GetErrorLog().E4SNxSUDNk();
					m_DataClient = workPackage.GNsfUCIpap().CreateDataClient();
				}

				// Измерительные схемы
				var measureSchemes = workPackage.aiefasNBv8().OfType<MeasureScheme>().ToList();
				if (measureSchemes.Count > 0)
				{
					DbMeasureScheme dbMeasureScheme = null;

					var dbMeasureSchemes = VspCommonHelper.ToHashSet(m_Session.SessionSpDef.Query<DbMeasureScheme>());
					var exMeasureSchemes = new List<MeasureScheme>();
					// Only measure schemes with a negative status whose scheme and node both have
					// a negative status and a database row are written.
					foreach (var exMeasureScheme in measureSchemes)
						if ((int)exMeasureScheme.TvpvDb0GxW() < 0 && exMeasureScheme.Scheme != null && (int)exMeasureScheme.Scheme.TvpvDb0GxW() < 0 && exMeasureScheme.Scheme.TFKvtTKCYl() != null)
							if (exMeasureScheme.Node != null && (int)exMeasureScheme.Node.TvpvDb0GxW() < 0 && exMeasureScheme.Node.TFKvtTKCYl() != null)
								exMeasureSchemes.Add(exMeasureScheme);

					var ids = new HashSet<MeasureScheme>();
					// With the flag set, schemes are matched by Id; those not found are collected
					// in ids. Since ids fills only when the flag is set, m_DataClient exists
					// whenever the block below runs.
					if (schemeParams)
						foreach (var exMeasureScheme in exMeasureSchemes)
						{
							dbMeasureScheme = dbMeasureSchemes.FirstOrDefault(c => c.Id == exMeasureScheme.Id);
							if (dbMeasureScheme != null)
								exMeasureScheme.m88v2WILO2(dbMeasureScheme);
							else
								ids.Add(exMeasureScheme);
						}

					// Missing schemes are inserted with their original Id through a separate
					// session over the data client's definition layer, then reloaded into the main
					// session. A scheme that still cannot be found is marked ObjectNotFound and
					// the whole method throws.
					if (ids.Count > 0)
						using (var dataLayer = m_DataClient.CreateDataLayerSpDef())
						using (var tempSessionSpDef = new Session(dataLayer))
						{
							foreach (var exMeasureScheme in ids)
							{
								var dbNewMeasureScheme = CreateMeasureScheme(tempSessionSpDef, exMeasureScheme, GetUniqueMeasureSchemeName(dbMeasureSchemes, exMeasureScheme));
								dbNewMeasureScheme.Id = exMeasureScheme.Id;
								tempSessionSpDef.MakeInsertWithId(dbNewMeasureScheme);

								dbMeasureScheme = m_Session.SessionSpDef.GetObjectByKey<DbMeasureScheme>(exMeasureScheme.Id, true);
								if (dbMeasureScheme == null)
								{
									exMeasureScheme.ihWvZbQAKj(ErrorEnum.ObjectNotFound);
									throw new InvalidOperationException(StringTable.LkLDsFplfc(16384));
								}
								else
									dbMeasureSchemes.Add(dbMeasureScheme);

								exMeasureScheme.m88v2WILO2(dbMeasureScheme);
							}
						}

					var arcsSaved = 0;
					foreach (var exMeasureScheme in exMeasureSchemes)
					{
						if ((int)exMeasureScheme.TvpvDb0GxW() < 0)
						{
							var dbNodeEquip = (DbNodeEquip)exMeasureScheme.NodeEquip?.TFKvtTKCYl();

							// Without the flag, an existing scheme is matched on node, scheme,
							// node-equipment, system number and start time. A matched scheme is
							// left unchanged unless the flag is set; otherwise a new one is
							// created.
							if (schemeParams)
								dbMeasureScheme = (DbMeasureScheme)exMeasureScheme.TFKvtTKCYl();
							else
								dbMeasureScheme = dbMeasureSchemes.FirstOrDefault(c => c.NodeId == (DbNode)exMeasureScheme.Node.TFKvtTKCYl() && c.SchemeId == (DbScheme)exMeasureScheme.Scheme.TFKvtTKCYl() && c.NodeEquipId == dbNodeEquip && c.EquipSystemNumber == exMeasureScheme.EquipSystemNumber && c.TimeStart == exMeasureScheme.TimeStart);
							if (dbMeasureScheme == null || schemeParams)
							{
								if (dbMeasureScheme == null)
								{
									if (schemeParams)
									{
										exMeasureScheme.ihWvZbQAKj(ErrorEnum.ObjectNotFound);
										throw new InvalidOperationException(StringTable.LkLDsFplfc(16384));
									}

									dbMeasureScheme = new DbMeasureScheme(m_Session.SessionSpDef);
								}

								var measureSchemeName = GetUniqueMeasureSchemeName(dbMeasureSchemes, exMeasureScheme);

								dbMeasureScheme.NodeId = (DbNode)exMeasureScheme.Node.TFKvtTKCYl();
								dbMeasureScheme.NodeEquipId = dbNodeEquip;
								dbMeasureScheme.SchemeId = (DbScheme)exMeasureScheme.Scheme.TFKvtTKCYl();
								dbMeasureScheme.Name = measureSchemeName;
								dbMeasureScheme.Note = exMeasureScheme.Note;
								dbMeasureScheme.Events = exMeasureScheme.Events;
								dbMeasureScheme.TimeStart = exMeasureScheme.TimeStart;
								dbMeasureScheme.TimeEnd = exMeasureScheme.TimeEnd;
								dbMeasureScheme.IsExclude = exMeasureScheme.IsExclude;
								dbMeasureScheme.IsWorkInSummer = exMeasureScheme.IsWorkInSummer;
								dbMeasureScheme.IsWorkInWinter = exMeasureScheme.IsWorkInWinter;
								dbMeasureScheme.EquipSystemNumber = exMeasureScheme.EquipSystemNumber;

								dbMeasureScheme.UserIdLastEdit = m_Session.SessionSpDef.GetObjectByKey<DbUser>(workPackage.GNsfUCIpap().UserId, true);
								var timeUtcNow = m_Session.SessionSpDef.GetSystemTimeUtc();
								dbMeasureScheme.TimeCreateUtc = exMeasureScheme.dWWIfkQbDJ() != null ? exMeasureScheme.dWWIfkQbDJ() : timeUtcNow;
								dbMeasureScheme.TimeLastEditUtc = exMeasureScheme.f7KIC9YvIQ() != null ? exMeasureScheme.f7KIC9YvIQ() : timeUtcNow;

								if (m_Session.SessionSpDef.IsNewObject(dbMeasureScheme))
									dbMeasureSchemes.Add(dbMeasureScheme);

								// Starts with every stored param of the scheme as a candidate for
								// deletion. Each imported param that matches on channel and common
								// param is removed from the map, and whatever remains is deleted
								// below.
								var deleteSchemeParamArchiveIDs = m_Session.SessionSpDef.Query<DbMeasureSchemeParam>().Where(c => c.MeasureSchemeId == dbMeasureScheme).ToDictionary(c => c.Id, c => c);

								var arrDbSchemeChannel = m_Session.SessionSpDef.Query<DbSchemeChannel>().Where(c => c.SchemeId == dbMeasureScheme.SchemeId).ToArray();
								foreach (var exMeasureSchemeParam in exMeasureScheme.Params)
								{
									DbSchemeChannel dbSchemeChannel = null;
									if (exMeasureSchemeParam.GetSchemeParam().ChannelKey != null)
									{
										// Channels match on type, number and exclude flag. A
										// missing channel marks the scheme SchemeChannelNotFound
										// and leaves the remaining params unprocessed, while the
										// deletion loop below still runs for whatever remains in
										// the map.
										dbSchemeChannel = arrDbSchemeChannel.FirstOrDefault(c => c.ChannelType == (int)exMeasureSchemeParam.GetSchemeParam().ChannelKey.ChannelType && c.Number == exMeasureSchemeParam.GetSchemeParam().ChannelKey.Number && exMeasureSchemeParam.GetSchemeParam().ChannelKey.IsExclude == c.IsExclude);
										if (dbSchemeChannel == null)
										{
											exMeasureScheme.ihWvZbQAKj(ErrorEnum.SchemeChannelNotFound);
											break;
										}
									}

									var dbMeasureSchemeParam = deleteSchemeParamArchiveIDs.Values.FirstOrDefault(c => c.SchemeChannelId == dbSchemeChannel && c.CommonParam == (int)exMeasureSchemeParam.GetSchemeParam().CommonParam.Type);
									if (dbMeasureSchemeParam == null)
									{
										dbMeasureSchemeParam = new DbMeasureSchemeParam(m_Session.SessionSpDef);
										dbMeasureSchemeParam.MeasureSchemeId = dbMeasureScheme;
										dbMeasureSchemeParam.SchemeChannelId = dbSchemeChannel;
										dbMeasureSchemeParam.CommonParam = (int)exMeasureSchemeParam.GetSchemeParam().CommonParam.Type;
									}
									else
										deleteSchemeParamArchiveIDs.Remove(dbMeasureSchemeParam.Id);

									dbMeasureSchemeParam.ArchiveMeasureParam = exMeasureSchemeParam.ParamArchive?.Name;
									dbMeasureSchemeParam.CurrentMeasureParam = exMeasureSchemeParam.ParamCurrent?.Name;

									dbMeasureSchemeParam.NodeEquipId = (DbNodeEquip)exMeasureSchemeParam.NodeEquip?.TFKvtTKCYl();
								}

								foreach (var dbMeasureSchemeParam in deleteSchemeParamArchiveIDs.Values)
									dbMeasureSchemeParam.Delete();

								arcsSaved++;
							}

							// Mapping and Ok are applied only while the status is still Unknown,
							// so SchemeChannelNotFound set above is kept.
							if (exMeasureScheme.TvpvDb0GxW() == ErrorEnum.Unknown)
							{
								exMeasureScheme.m88v2WILO2(dbMeasureScheme);
								exMeasureScheme.ihWvZbQAKj(ErrorEnum.Ok);
							}

							// Commits and forces a garbage collection after every 200 written
							// schemes. E.g. 450 schemes commit at 200 and 400, and the last 50 are
							// committed after the loop.
							if (arcsSaved >= 200)
							{
								arcsSaved = 0;
								m_Session.SessionSpDef.CommitChanges();
								GC.Collect();
							}
						}
					}
					m_Session.SessionSpDef.CommitChanges();
				}

				if (m_DataClient != null)
				{
					m_DataClient.Dispose();
					m_DataClient = null;
				}
			}
			else if (sourceType == ObvaTo4SourceTypeEnum.File)
			{
				// The archive is emptied and saved before anything is added, so no entry from an
				// earlier run remains.
				var zipEntries = m_ZipFile.Entries.ToList();
				if (zipEntries.Count > 0)
				{
					m_ZipFile.RemoveEntries(zipEntries);
					m_ZipFile.Save();
				}

				// Table names are recomputed from table info and table type, so the index written
				// below matches the names WriteTable uses for entries.
				foreach (var equipTable in workPackage.ExternalData.EquipTables.Values)
					if (equipTable.A789m7RDWA() != null)
						equipTable.TableName = EquipTypeInfo.GetArchiveTableName(equipTable.A789m7RDWA(), equipTable.n7C98ub7vT());

				// DotNetZip calls this write delegate during Save, so the XML is built from the
				// job state at save time.
				m_ZipFile.AddEntry(ArchiveExportData.kkIB9n1G5w(), (name, stream) =>
				{
					using (var writer = new StreamWriter(stream, Encoding.UTF8))
					{
						var xElement = workPackage.ExternalData.mijBv9qgA6(workPackage.GetErrorLog());
						writer.Write(xElement.ToString());
						writer.Flush();
					}
				});
				m_ZipFile.Save();
			}
		}


		/// <summary>
		/// Writes one channel's rows. The File source stores them as a zip entry per part, with
		/// schema. The Database source sends them to the data service in chunks of 750 rows and,
		/// when requested, asks for the present table afterwards and waits for its result. Errors
		/// are recorded on the channel's status, not thrown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void WriteTable(ImportJob workPackage, ArchiveQuery item, DataTable dataTable, int? partNumber, bool makePresentTable, ref DateTime? timeMin)
		{
			var sourceType = whiVnpvU7().SourceType;
			if (sourceType == ObvaTo4SourceTypeEnum.File)
			{
				if (item is ArchiveChannel)
				{
					var equipTable = (ArchiveChannel)item;

					m_ZipFile.AddEntry(ArchiveExportData.xdHBgAtFI5(equipTable.Equip.Id, equipTable.TableName, partNumber), (name, stream) => { dataTable.WriteXml(stream, XmlWriteMode.WriteSchema, false); });
					// Each part is saved, the archive closed and reopened at once, so every part
					// is on disk before the next is added.
					m_ZipFile.Save();
					m_ZipFile.Dispose();
					m_ZipFile = CreateZipFile();
					item.ihWvZbQAKj(ErrorEnum.Ok);
				}
			}
			else if (sourceType == ObvaTo4SourceTypeEnum.Database)
			{
				if (item is ArchiveChannel equipTable)
				{
					var equipDef = EquipDef.FromDb((DbEquip)equipTable.Equip.TFKvtTKCYl(), false);
					var groupConnectionDef = GroupConnectionDef.FromDb((DbGroupConnection)equipTable.Equip.GroupConnection.TFKvtTKCYl());

					// EquipId, TimeStamp, Property and RowVersion travel as row metadata; all
					// other columns are sent as value headers, in column order.
					var exceptColumns = new HashSet<DataColumn>();
					exceptColumns.Add(dataTable.Columns[DbBaseArchive.StoreFields.EquipId]);
					var timeStampColumn = dataTable.Columns[DbBaseArchive.StoreFields.TimeStamp];
					exceptColumns.Add(timeStampColumn);
					var propertyColumn = dataTable.Columns[DbBaseArchive.StoreFields.Property];
					exceptColumns.Add(propertyColumn);
					exceptColumns.Add(dataTable.Columns[DbBaseArchive.StoreFields.RowVersion]);
					var valueColumns = dataTable.Columns.Cast<DataColumn>().Where(c => !exceptColumns.Contains(c)).ToList();
					var timeColumn = dataTable.Columns[DbBaseArchive.StoreFields.Time];

					const int precPartSize = 750;
					// Ceiling division: 1600 rows give 1600 / 750 = 2 with remainder 100, so 3
					// chunks of rows 0-749, 750-1499 and 1500-1599. With no rows there are no
					// chunks, no request is sent and the status is left untouched.
					var part = dataTable.Rows.Count % precPartSize == 0 ? dataTable.Rows.Count / precPartSize : dataTable.Rows.Count / precPartSize + 1;
					try
					{
						// The handshake state is cleared before subscribing, so a response from an
						// earlier call cannot satisfy this wait.
						m_Nullable = null;
						Content = null;
						m_ManualResetEvent.Reset();
						whiVnpvU7().WEBx3HnA78().ReceiveDataService += OnReceiveDataService;
						for (var p = 0; p < part; p++)
						{
							var archTable = new ArchiveTable();
							archTable.TableInfoBag = new TableInfoBag(equipTable.A789m7RDWA(), null);
							archTable.ArchiveHeaders = valueColumns.Select(c => c.ColumnName).ToArray();

							var fIndexLimit = p * precPartSize;
							var lIndexLimit = Math.Min((p + 1) * precPartSize, dataTable.Rows.Count);
							for (var fRowIndex = fIndexLimit; fRowIndex < lIndexLimit; fRowIndex++)
							{
								var fRow = dataTable.Rows[fRowIndex];

								string[] rowValues;
								// A row flagged ContentIsBad sends only its time and a fixed
								// string-table marker instead of values.
								if (fRow.Field<DbBaseArchivePropertyEnum>(propertyColumn).HasFlag(DbBaseArchivePropertyEnum.ContentIsBad))
									rowValues = new[] { fRow.Field<DateTime>(timeColumn).ToString(StringTable.LkLDsFplfc(508), CultureInfo.InvariantCulture), StringTable.LkLDsFplfc(7854) };
								else
								{
									rowValues = new string[valueColumns.Count];
									for (var i = 0; i < valueColumns.Count; i++)
									{
										// Values are formatted with invariant culture: DateTime
										// through a string-table format, byte arrays as hex, other
										// types through Convert. Nulls become empty strings.
										if (!fRow.IsNull(valueColumns[i]))
										{
											if (valueColumns[i].DataType == typeof(DateTime))
												rowValues[i] = fRow.Field<DateTime>(valueColumns[i]).ToString(StringTable.LkLDsFplfc(508), CultureInfo.InvariantCulture);
											else if (valueColumns[i].DataType == typeof(byte[]))
												rowValues[i] = HexString.FromBytes(fRow.Field<byte[]>(valueColumns[i]));
											else
												rowValues[i] = (string)Convert.ChangeType(fRow[valueColumns[i]], TypeCode.String, CultureInfo.InvariantCulture);
										}
										else
											rowValues[i] = string.Empty;
									}
								}

								var inputArchiveTableRow = new ArchiveTableRow(new ArchiveTimeStamp(equipTable.A789m7RDWA().Span, fRow.Field<int>(timeStampColumn)), rowValues);
								archTable.Rows.Add(inputArchiveTableRow);
								var fTime = fRow.Field<DateTime>(timeColumn);
								// timeMin is only ever lowered, so across calls it keeps the
								// earliest row time, which later starts the present-table rebuild.
								if (timeMin == null || fTime < timeMin.Value)
									timeMin = fTime;

								// The stored TimeStamp must equal the stamp recomputed from the
								// row's Time. A mismatch marks the channel InvalidTimeStamp and
								// returns, but chunks already sent stay stored.
								if (new ArchiveTimeStamp(equipTable.A789m7RDWA().Span, fTime) != inputArchiveTableRow.TimeStamp)
								{
									// Ошибка в таймстампе
									equipTable.ihWvZbQAKj(ErrorEnum.InvalidTimeStamp);
									return;
								}
							}

							var requestContent = new DsSaveDataRequestContent();
							requestContent.GroupConnection = groupConnectionDef;
							requestContent.Equip = equipDef;
							requestContent.Table = archTable;
							requestContent.UserId = workPackage.GNsfUCIpap().UserId;
							// Chunks skip the present table and statistics; the present table is
							// requested once after the last chunk.
							requestContent.DontMakePresent = true;
							requestContent.DontMakeStatistic = true;

							var content = whiVnpvU7().WEBx3HnA78().ProcessMessage<VspContentResponse>(false, requestContent, new VspMessageEndPoint(VspMessageEndPointTypeEnum.SoftwareDb, groupConnectionDef.SystemNodeId), true);
							if (content.Error != ErrorEnum.Ok)
							{
								equipTable.ihWvZbQAKj(content.Error);
								return;
							}

							// After the last chunk the present-table request is sent with an empty
							// table and the earliest time, and the call waits up to ten minutes
							// for the response that carries its RequestId. On timeout the status
							// is WAITING_TIMED_OUT.
							if (p == part - 1)
							{
								if (makePresentTable)
								{
									archTable = new ArchiveTable();
									archTable.TableInfoBag = new TableInfoBag(equipTable.A789m7RDWA(), null);
									archTable.ArchiveHeaders = valueColumns.Select(c => c.ColumnName).ToArray();

									requestContent = new DsSaveDataRequestContent();
									requestContent.GroupConnection = groupConnectionDef;
									requestContent.Equip = equipDef;
									requestContent.Table = archTable;
									requestContent.UserId = workPackage.GNsfUCIpap().UserId;
									requestContent.MakePresentLookTimeStart = timeMin;

									content = whiVnpvU7().WEBx3HnA78().ProcessMessage<VspContentResponse>(true, requestContent, new VspMessageEndPoint(VspMessageEndPointTypeEnum.SoftwareDb, groupConnectionDef.SystemNodeId), true);
									if (content.Error == ErrorEnum.Ok)
									{
										m_Nullable = content.RequestId;
										if (m_ManualResetEvent.WaitOne(TimeSpan.FromMinutes(10)))
										{
											content = Content;
											equipTable.ihWvZbQAKj(content.Error);
										}
										else
											equipTable.ihWvZbQAKj(ErrorEnum.WAITING_TIMED_OUT);
									}
									else
										equipTable.ihWvZbQAKj(content.Error);
								}
								else
									equipTable.ihWvZbQAKj(ErrorEnum.Ok);
							}
						}
					}
					finally
					{
						// Unsubscribes in every exit path, including the early returns, so the
						// handler does not stay attached to the shared service object.
						whiVnpvU7().WEBx3HnA78().ReceiveDataService -= OnReceiveDataService;
					}
				}
			}
		}

		/// <summary>
		/// Accepts only a VspContentResponse whose RequestId equals the awaited one; everything
		/// else, and everything while nothing is awaited, is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnReceiveDataService(object sender, ReceiveServiceResponseEventArgs e)
		{
			if (m_Nullable != null && e.Content is VspContentResponse)
			{
				var content = (VspContentResponse)e.Content;
				if (content.RequestId == m_Nullable.Value)
				{
					Content = content;
					m_ManualResetEvent.Set();
				}
			}
		}

		#endregion
	}
}
