/*
 * Applies one group operation (add, extend, join or remove) to the journal records of a batch of
 * measure schemes in a single unit of work, and builds one data item per scheme from its records.
 * UpdateJournal loads the selected schemes and their records into a fresh session and groups the
 * records by scheme, newest first. It then dispatches each scheme on options.Operation, reports
 * progress, and has the manager refresh the status of changed schemes before one commit.
 * UpdateDataDict fills a dictionary with the manager's data item per scheme, or a default item
 * when a scheme has no records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class JornalManagerHelper<DbItemT, OptionsT, DataItemT, ManagerT>
		where DbItemT : XPLiteObject, IJournalDbItemTypeProvider, ISimpleTimeInterval
		where OptionsT : IJournalRecordGroupUpdateOptions
		where DataItemT : new()
		where ManagerT : MeasureSchemeGroupOperationFormManager<DataItemT>, IJournalFormManager<DbItemT, OptionsT, DataItemT>
	{
		private ManagerT _manager;

		public JornalManagerHelper(ManagerT manager)
		{
			_manager = manager;
		}

		/// <summary>
		/// Returns true when at least one scheme was skipped. CommitChanges runs only after every
		/// scheme is processed, so an exception before it leaves nothing committed.
		/// </summary>
		public bool UpdateJournal(OptionsT options, IEnumerable<DbMeasureScheme> selectedSchemes, VspThread worker)
		{
			bool skeep = false;

			using (var tempSession = VspClient.Default.CreateUnitOfWork(true))
			{
				// Schemes are re-fetched by distinct id so that every object edited below belongs
				// to tempSession.
				var ids = selectedSchemes.Select(s => s.Id).Distinct().ToArray();
				var schemes = tempSession.Query<DbMeasureScheme>().Where(s => ids.Contains(s.Id)).ToHashSet();
				// Records are materialized before grouping, so grouping and sorting run in memory;
				// each array is ordered by PeriodStart descending.
				var items = tempSession.Query<DbItemT>().Where(r => schemes.Contains(r.MeasureSchemeId)).ToArray().GroupBy(r => r.MeasureSchemeId).ToDictionary(g => g.Key, g => g.OrderByDescending(r => r.PeriodStart).ToArray());
				var currentTime = tempSession.GetSystemTimeUtc();
				var user = tempSession.GetObjectByKey<DbUser>(VspClient.Default.UserId);
				
				var updatedSchemes = new HashSet<DbMeasureScheme>();
				var idx = 0;
				foreach (var scheme in schemes)
				{
					idx++;
					// With 4 schemes the progress goes 25, 50, 75, 100.
					var percent = idx * 100.0 / schemes.Count;
					worker.SetProgress((int)percent);

					var result = UpdateMeasureScheme(tempSession, user, currentTime, scheme, items, options);
					if (result == JournalRecordGroupOperationUpdateResult.UPDATED)
					{
						updatedSchemes.Add(scheme);
					}
					else if (result == JournalRecordGroupOperationUpdateResult.SKIPPED)
					{
						skeep = true;
					}
				}

				// Status is refreshed only for schemes that reported UPDATED, with the same time
				// and user for all of them.
				foreach (var scheme in updatedSchemes)
				{
					_manager.UpdateItemStatus(scheme, currentTime, user);
				}

				tempSession.CommitChanges();
			}

			return skeep;
		}

		private JournalRecordGroupOperationUpdateResult UpdateMeasureScheme(UnitOfWork tempSession, DbUser user, DateTime currentTime, DbMeasureScheme scheme, Dictionary<DbMeasureScheme, DbItemT[]> dictionary, OptionsT options)
		{
			// A scheme with no records gets an empty array, so ADD can still create its first
			// record.
			var records = dictionary.ContainsKey(scheme) ? dictionary[scheme] : Array.Empty<DbItemT>();

			switch (options.Operation)
			{
				case JournalRecordGroupOperationEnum.ADD:
					return AddNewRecord(tempSession, user, currentTime, scheme, records, options);
				case JournalRecordGroupOperationEnum.UPDATE:
					return ExtendIntervalToTheRight(tempSession, user, currentTime, scheme, records, options);
				case JournalRecordGroupOperationEnum.JOIN:
					return JoinRecords(tempSession, user, currentTime, scheme, records, options);
				case JournalRecordGroupOperationEnum.REMOVE:
					return RemoveRecords(tempSession, user, currentTime, scheme, records, options);
				default:
					// An unrecognised operation counts as skipped.
					return JournalRecordGroupOperationUpdateResult.SKIPPED;
			}
		}

		/// <summary>
		/// Reports UPDATED even when no record matched, so the scheme still gets a status refresh.
		/// </summary>
		private JournalRecordGroupOperationUpdateResult RemoveRecords(UnitOfWork tempSession, DbUser user, DateTime currentTime, DbMeasureScheme scheme, DbItemT[] records, OptionsT options)
		{
			var exists = records.Where(r => options.Contains(r)).ToArray();
			foreach (var record in exists)
			{
				record.Delete();
			}
			return JournalRecordGroupOperationUpdateResult.UPDATED;
		}

		/// <summary>
		/// Every record that options contains is deleted and replaced by one new record built from
		/// options. The manager's result is passed through unchanged.
		/// </summary>
		private JournalRecordGroupOperationUpdateResult JoinRecords(UnitOfWork tempSession, DbUser user, DateTime currentTime, DbMeasureScheme scheme, DbItemT[] records, OptionsT options)
		{
			var exists = records.Where(r => options.Contains(r)).ToArray();
			// With no matching records nothing is deleted or created.
			if (exists.Length == 0)
			{
				return JournalRecordGroupOperationUpdateResult.SKIPPED;
			}

			foreach (var record in exists)
			{
				record.Delete();
			}

			return _manager.CreateNewRecord(tempSession, user, currentTime, scheme, options);
		}

		private JournalRecordGroupOperationUpdateResult AddNewRecord(UnitOfWork tempSession, DbUser user, DateTime currentTime, DbMeasureScheme scheme, DbItemT[] records, OptionsT options)
		{
			// Any overlap with an existing record skips the whole scheme, so no overlapping record
			// is inserted.
			if(records.Any(r => r.OverlapsWith(options)))
			{
				return JournalRecordGroupOperationUpdateResult.SKIPPED;
			}

			return _manager.CreateNewRecord(tempSession, user, currentTime, scheme, options);
		}

		private JournalRecordGroupOperationUpdateResult ExtendIntervalToTheRight(UnitOfWork tempSession, DbUser user, DateTime currentTime, DbMeasureScheme scheme, DbItemT[] records, OptionsT options)
		{
			// Exactly one record must start at options.PeriodStart, and no other record may
			// overlap the new interval. For example, two records starting there, or a later record
			// overlapping the extension, both cause a skip.
			var recordForUpdate = records.Where(r => r.PeriodStart == options.PeriodStart).ToArray();
			var overlaped = records.Where(r => options.OverlapsWith(r) && !recordForUpdate.Contains(r)).ToArray();
			if (recordForUpdate.Length != 1 || overlaped.Length != 0)
			{
				return JournalRecordGroupOperationUpdateResult.SKIPPED;
			}

			_manager.UpdateRecord(user, currentTime, options, recordForUpdate[0]);

			return JournalRecordGroupOperationUpdateResult.UPDATED;
		}

		public void UpdateDataDict(UnitOfWork session, HashSet<DbMeasureScheme> dataSet, Dictionary<DbMeasureScheme, DataItemT> dataDict)
		{
			var schemes = dataSet.Distinct().ToHashSet();
			var dict = session.Query<DbItemT>()
					.Where(r => schemes.Contains(r.MeasureSchemeId))
					.ToArray()
					.GroupBy(r => r.MeasureSchemeId)
					.ToDictionary(
						g => g.Key,
						g => _manager.GetDataItem(g.OrderByDescending(r => r.PeriodStart)));

			foreach (var scheme in schemes)
			{
				// Entries in dataDict for schemes outside dataSet are left as they were.
				dataDict[scheme] = dict.TryGetValue(scheme, out var item) ? item : new DataItemT();
			}
		}
	}
}
