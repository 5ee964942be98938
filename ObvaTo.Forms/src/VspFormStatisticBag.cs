/*
 * Caches per-device poll statistics, device clock offsets and last poll-data sources read from
 * device properties in an XPO session, along with the statistic view time window and the system
 * UTC offset, for a form to query by device id. The Update methods query properties for the given
 * device ids and fill the three dictionaries or the cached fields, and the Get methods read only
 * that cached state, so they return null until the matching Update call has run.
 * UpdateStatisticViewRange and UpdateSystemTimeUtcSpan return whether the stored value changed, so
 * a caller can refresh only when needed. GetArchiveIntervals uses the window from
 * UpdateStatisticViewRange, and GetEquipTimeSpan needs both UpdateEquipTimeSpans and
 * UpdateSystemTimeUtcSpan.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Utils;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms {
	internal class VspFormStatisticBag {
		/// <summary>
		/// Keyed by device id; each entry holds that device's statistics under their object keys,
		/// so a later statistic with the same key replaces the earlier one.
		/// </summary>
		internal Dictionary<Int32, EquipListItemTableStatistic> EquipStatistics { get; private set; } = new Dictionary<Int32, EquipListItemTableStatistic>();
		/// <summary>
		/// A null value means a matching property was read but its value did not parse; a missing
		/// key means no property was read for that device.
		/// </summary>
		internal Dictionary<Int32, TimeSpan?> EquipTimeSpans { get; private set; } = new Dictionary<Int32, TimeSpan?>();
		internal Dictionary<Int32, PollDataSourceEnum> EquipPollDataSources { get; private set; } = new Dictionary<Int32, PollDataSourceEnum>();
		private SystemPropertiesViewPollDataInfo propertiesViewSystem;
		private UserPropertiesViewPollDataInfo propertiesViewUser;
		/// <summary>
		/// Start and end of the view window passed into every VspPollDataInfoData; both stay null
		/// until UpdateStatisticViewRange runs, and are set to null when the depth setting is
		/// neither a time depth nor an interval.
		/// </summary>
		private DateTime? statisticViewTimeStart;
		private DateTime? statisticViewTimeEnd;
		/// <summary>
		/// Null until UpdateSystemTimeUtcSpan runs; GetEquipTimeSpan returns null while it is null.
		/// </summary>
		private TimeSpan? systemTimeUtcSpan;

		/// <summary>
		/// Returns the parsed statistic with its Id set to the property's Id, or null when the name
		/// matches neither prefix or parsing yields null. The current-statistic branch accepts any
		/// non-null parse without a further key check.
		/// </summary>
		internal IVspObjectKeySupport ParseEquipStatistic(DbEquipProperty dbEquipProperty) {
			// Only statistics of the Present archive table are taken. The name check narrows the
			// candidates, and the parsed key is checked again because the name prefix alone does
			// not prove the table type.
			if (dbEquipProperty.Name.StartsWith(String.Format("{0}.{1}", "PollDataTableStatistic", ArchiveTableTypeEnum.Present))) {
				var tableStatistic = PollDataTableStatistic.FromEquipProperty(dbEquipProperty);
				if (tableStatistic != null && tableStatistic.ObjectKey.ArchiveTableType == ArchiveTableTypeEnum.Present) {
					tableStatistic.Id = dbEquipProperty.Id;
					return tableStatistic;
				}
			}
			else if (dbEquipProperty.Name.StartsWith("PollDataCurrentStatistic")) {
				var statistic = PollDataCurrentStatistic.FromEquipProperty(dbEquipProperty);
				if (statistic != null) {
					statistic.Id = dbEquipProperty.Id;
					return statistic;
				}
			}
			return null;
		}
		internal void UpdateEquipStatistics(Session session, params Int32[] equipIds) {
			// The prefix filter repeats the one in ParseEquipStatistic so only candidate rows are
			// loaded; ToList runs the query once before any dictionary is changed. An empty
			// equipIds loads nothing.
			foreach (var property in session.Query<DbEquipProperty>().Where(c => equipIds.Contains(c.EquipId.Id)
				&& (c.Name.StartsWith(String.Format("{0}.{1}", "PollDataTableStatistic", ArchiveTableTypeEnum.Present)) || c.Name.StartsWith("PollDataCurrentStatistic"))
			).ToList()) {
				var equipStatisticNew = ParseEquipStatistic(property);
				if (equipStatisticNew != null) {
					UpdateEquipStatistic(property.EquipId, equipStatisticNew);
				}
			}
		}
		internal void UpdateEquipStatistic(DbEquip dbEquip, IVspObjectKeySupport equipStatisticNew) {
			if (!EquipStatistics.TryGetValue(dbEquip.Id, out var equipStatistic)) {
				// The device type is resolved only when the first statistic of a device arrives;
				// GetArchiveIntervals treats a null EquipType as having no archive data.
				equipStatistic = new EquipListItemTableStatistic { EquipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code) };
				EquipStatistics[dbEquip.Id] = equipStatistic;
			}
			// Plain indexer assignment: a newer statistic overwrites the stored one with the same
			// key, without merging.
			equipStatistic.TableStatistics[equipStatisticNew.ObjectKey] = equipStatisticNew;
		}
		internal VspPollDataInfoData GetArchiveIntervals(Int32 equipId, ArchiveTypeEnum archiveType) {
			if (EquipStatistics.TryGetValue(equipId, out var equipStatistic)) {
				// Returns null when the device has no statistics, its type is unknown, the type
				// does not allow this archive, or no Present table statistic is stored.
				if(equipStatistic.EquipType == null || !equipStatistic.EquipType.AllowPollDataArchive(archiveType)) {
					return null;
				}
				var tableInfo = equipStatistic.EquipType.FindArchiveTable(archiveType);
				if(tableInfo == null) {
					return null;
				}
				IVspObjectKeySupport val = null;
				// This key must equal the ObjectKey under which ParseEquipStatistic stored the
				// Present table statistic, otherwise the lookup misses and null is returned.
				var tableStatisticKey = new PollDataTableStatistic.Key(equipId, tableInfo, ArchiveTableTypeEnum.Present);
				// The type check is needed because TableStatistics also holds current statistics
				// under other keys.
				if (equipStatistic.TableStatistics.TryGetValue(tableStatisticKey, out val) && val.IsAssignableTo(typeof(IArchiveTableStatistic))) {
					return new VspPollDataInfoData((IArchiveTableStatistic)val, statisticViewTimeStart, statisticViewTimeEnd);
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the envelope of the ExistRange of every current poll-data type, gaps included.
		/// Example: ranges 10:00–11:00 and 09:30–10:15 give 09:30–11:00. Null when the device is
		/// unknown or no type has a range.
		/// </summary>
		internal TimeRange GetCurrentRange(Int32 equipId) {
			if(EquipStatistics.TryGetValue(equipId, out var equipStatistic)) {
				DateTime? timeMin = null;
				DateTime? timeMax = null;
				foreach (var pollDataType in PollDataCommonHelper.CurrentTypesAtPollOrder) {
					var tableStatisticKey = new PollDataCurrentStatistic.Key(equipId, pollDataType);
					if(equipStatistic.TableStatistics.TryGetValue(tableStatisticKey, out var tableStatistic) && tableStatistic is PollDataCurrentStatistic statistic && !(statistic.ExistRange is null)) {
						if(!timeMin.HasValue || statistic.ExistRange.Min < timeMin.Value) {
							timeMin = statistic.ExistRange.Min;
						}
						if(!timeMax.HasValue || timeMax.Value < statistic.ExistRange.Max) {
							timeMax = statistic.ExistRange.Max;
						}
					}
				}
				return timeMin.HasValue && timeMax.HasValue ? new TimeRange(timeMin.Value, timeMax.Value) : null;
			}
			return null;
		}
		/// <summary>
		/// One line per current type that has a range, in CurrentTypesAtPollOrder order; the
		/// tooltip is created lazily, so null means nothing to show.
		/// </summary>
		internal SuperToolTip GetToolTipCurrent(Int32 equipId) {
			if (EquipStatistics.TryGetValue(equipId, out var equipStatistic)) {
				SuperToolTip superToolTip = null;
				foreach (var pollDataType in PollDataCommonHelper.CurrentTypesAtPollOrder) {
					var tableStatisticKey = new PollDataCurrentStatistic.Key(equipId, pollDataType);
					if (equipStatistic.TableStatistics.TryGetValue(tableStatisticKey, out var tableStatistic) && tableStatistic is PollDataCurrentStatistic statistic && !(statistic.ExistRange is null)) {
						if(superToolTip is null) {
							superToolTip = new SuperToolTip();
						}
						// Bounds are converted to the machine's local time and formatted with a
						// fixed pattern and the invariant culture, so the text does not depend on
						// the UI culture.
						superToolTip.Items.Add($"{pollDataType.GetDescription()}: {statistic.ExistRange.Min.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)} - {statistic.ExistRange.Max.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)}");
					}
				}
				return superToolTip;
			}
			return null;
		}
		internal void UpdateEquipTimeSpans(Session session, params Int32[] equipIds) {
			// Several properties of one device may match the prefix; the last one processed wins.
			foreach (var dbEquipProperty in session.Query<DbEquipProperty>().Where(c => equipIds.Contains(c.EquipId.Id) && c.Name.StartsWith("LastEquipTimeUtcOffset")).ToList()) {
				UpdateEquipTimeSpan(dbEquipProperty);
			}
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void UpdateEquipTimeSpan(DbEquipProperty dbEquipProperty) {
			// "c" is the constant TimeSpan format, e.g. "03:00:00" or "-02:30:00". An unparsable
			// value stores null, overwriting any earlier offset.
			if(TimeSpan.TryParseExact(dbEquipProperty.Value, "c", CultureInfo.InvariantCulture, out var timeSpan)) {
				EquipTimeSpans[dbEquipProperty.EquipId.Id] = timeSpan;
			} else {
				EquipTimeSpans[dbEquipProperty.EquipId.Id] = null;
			}
		}
		internal void UpdateLastEquipPollDataSources(Session session, params Int32[] equipIds) {
			foreach (var dbEquipProperty in session.Query<DbEquipProperty>().Where(c => equipIds.Contains(c.EquipId.Id) && c.Name.StartsWith("LastEquipPollDataSource")).ToList()) {
				UpdateLastEquipPollDataSource(dbEquipProperty);
			}
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void UpdateLastEquipPollDataSource(DbEquipProperty dbEquipProperty) {
			// Any integer is cast to the enum, even one that names no member; only non-numeric
			// text maps to Unknown.
			if (Int32.TryParse(dbEquipProperty.Value, out var value)) {
				EquipPollDataSources[dbEquipProperty.EquipId.Id] = (PollDataSourceEnum)value;
			} else {
				EquipPollDataSources[dbEquipProperty.EquipId.Id] = PollDataSourceEnum.Unknown;
			}
		}
		internal Boolean UpdateStatisticViewRange(Session session, Int32 userId) {
			propertiesViewSystem = SystemPropertiesViewPollDataInfo.FromDb(session);
			propertiesViewUser = UserPropertiesViewPollDataInfo.FromDb(session, session.GetObjectByKey<DbUser>(userId, true, true));
			// User settings win only when the user has a PollDataInfoView; otherwise the system
			// settings are used.
			var propertiesView = propertiesViewUser?.PollDataInfoView == null ? (IPollDataInfoViewProperties)propertiesViewSystem : propertiesViewUser;
			DateTime? statisticViewTimeStartNew, statisticViewTimeEndNew;
			if (propertiesView.PollDataInfoView.Depth is PollDataTimeDepth timeDepth) {
				var systemTimeOffset = session.GetSystemTimeOffset();
				// A sliding window ending at the current system time. Example: depth of one day at
				// 12:00 gives yesterday 12:00 to today 12:00.
				statisticViewTimeEndNew = systemTimeOffset.DateTime;
				statisticViewTimeStartNew = statisticViewTimeEndNew - timeDepth.Depth;
			}
			else if (propertiesView.PollDataInfoView.Depth is PollDataTimeInterval timeInterval) {
				statisticViewTimeStartNew = timeInterval.TimeStart;
				// An interval without an end is closed at the current system time.
				statisticViewTimeEndNew = timeInterval.TimeEnd ?? session.GetSystemTimeOffset().DateTime;
			}
			else {
				statisticViewTimeStartNew = null;
				statisticViewTimeEndNew = null;
			}
			// Bounds are compared as text in the view format for the Minute accuracy level, not as
			// DateTime values, so bounds that format to the same text count as unchanged and the
			// fields keep their older values; a bound appearing or disappearing always counts as a
			// change.
			if (statisticViewTimeStart.HasValue != statisticViewTimeStartNew.HasValue || statisticViewTimeStart.HasValue && statisticViewTimeStartNew.HasValue && statisticViewTimeStart.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat) != statisticViewTimeStartNew.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat) || statisticViewTimeEnd.HasValue != statisticViewTimeEndNew.HasValue || statisticViewTimeEnd.HasValue && statisticViewTimeEndNew.HasValue && statisticViewTimeEnd.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat) != statisticViewTimeEndNew.Value.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat)) {
				statisticViewTimeStart = statisticViewTimeStartNew;
				statisticViewTimeEnd = statisticViewTimeEndNew;
				return true;
			}
			return false;
		}
		internal Boolean UpdateSystemTimeUtcSpan(Session session) {
			var systemTimeUtcSpan = session.GetSystemTimeUtcSpanOffset();
			// Nullable comparison: null equals null, and null against a value counts as a change.
			if(systemTimeUtcSpan != this.systemTimeUtcSpan) {
				this.systemTimeUtcSpan = systemTimeUtcSpan;
				return true;
			}
			return false;
		}
		internal TimeSpan? GetEquipTimeSpan(Int32 equipId) {
			// Device offset minus system offset. Example: device +03:00 and system +02:00 give
			// +01:00. Null when either offset is missing.
			if(systemTimeUtcSpan.HasValue && EquipTimeSpans.TryGetValue(equipId, out var timeSpan) && timeSpan.HasValue) {
				try {
					// TimeSpan subtraction throws OverflowException at the TimeSpan range limits;
					// the empty catch lets that case fall through to null.
					return timeSpan.Value - systemTimeUtcSpan.Value;
				}
				catch { }
			}
			return null;
		}
	}
}
