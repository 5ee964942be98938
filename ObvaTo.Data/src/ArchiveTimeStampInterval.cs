/*
 * Represents a closed range between two archive timestamps of the same archiving span, and answers
 * containment, overlap and intersection queries over such ranges. The constructor sets the
 * invariant the other methods rely on: both ends share one Span, and TimeStart is never later than
 * TimeEnd. Contains, IsIntersect and GetIntersection build on one another. MergeIntervals uses
 * Contains to fold a sorted list of intervals into non-overlapping runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data;
public class ArchiveTimeStampInterval {

	public const string XName = "TimeInterval";


	public ArchiveTimeStamp TimeStart { get; }
	public ArchiveTimeStamp TimeEnd { get; }

	public ArchiveTimeStampInterval(ArchiveTimeStamp timeStart, ArchiveTimeStamp timeEnd) {
		// Mixing spans is rejected with ArgumentException, so GetIntersection and MergeIntervals
		// can throw when given intervals of different spans.
		if (timeStart.Span != timeEnd.Span) throw new ArgumentException("Не совпадает интервал архивирования.");
		// Ends given in reverse are swapped rather than rejected, so (10:00, 08:00) becomes 08:00
		// - 10:00.
		if (timeStart <= timeEnd) {
			TimeStart = timeStart;
			TimeEnd = timeEnd;
		} else {
			TimeStart = timeEnd;
			TimeEnd = timeStart;
		}
	}

	#region Object override

	public override string ToString() {
		return TimeStart.ToString() + " - " + TimeEnd.ToString();
	}

	/// <summary>
	/// XOR of both end hashes; EqualsInternal compares the same two ends, so equal intervals hash
	/// alike.
	/// </summary>
	public override int GetHashCode() {
		return TimeStart.GetHashCode() ^ TimeEnd.GetHashCode();
	}

	public override bool Equals(object obj) {
		if (obj is not ArchiveTimeStampInterval) return false;
		return EqualsInternal((ArchiveTimeStampInterval)obj);
	}

	private bool EqualsInternal(ArchiveTimeStampInterval other) {
		return TimeStart == other.TimeStart && TimeEnd == other.TimeEnd;
	}

	#endregion

	#region Contains, IsIntersect, GetIntersection

	public bool Contains(DateTime time) {
		// A time outside the ArchiveTimeStamp min/max range gives false before any stamp is built
		// in this interval's span.
		if (!(ArchiveTimeStamp.MinTimeValue <= time && time <= ArchiveTimeStamp.MaxTimeValue)) return false;
		return Contains(new ArchiveTimeStamp(TimeStart.Span, time, null));
	}
	public bool Contains(ArchiveTimeStamp archiveTimeStamp) {
		return TimeStart <= archiveTimeStamp && archiveTimeStamp <= TimeEnd;
	}
	/// <summary>
	/// Only the Time values are compared, not Span, and both bounds are inclusive.
	/// </summary>
	public bool Contains(ArchiveTimeStampInterval other) {
		if (TimeStart.Time > other.TimeStart.Time) return false;
		if (other.TimeEnd.Time > TimeEnd.Time) return false;
		return true;
	}
	/// <summary>
	/// Widens this interval's end by additionalEndTime before testing, so an end of 10:00 plus
	/// 00:05 still contains an interval ending 10:03; null gives the plain check.
	/// </summary>
	public bool Contains(ArchiveTimeStampInterval other, TimeSpan? additionalEndTime) {
		var start = TimeStart.Time;
		var end = TimeEnd.Time;
		if (additionalEndTime.HasValue) end = end.Add(additionalEndTime.Value);
		if (start > other.TimeStart.Time) return false;
		if (other.TimeEnd.Time > end) return false;
		return true;
	}

	public bool IsIntersect(ArchiveTimeStampInterval other) {
		// Handles this lying wholly inside other; the next two lines catch other's start or end
		// falling inside this, and together they cover every overlap, touching endpoints included.
		if (other.Contains(this)) return true;
		if (TimeStart.Time <= other.TimeStart.Time && other.TimeStart.Time <= TimeEnd.Time) return true;
		if (TimeStart.Time <= other.TimeEnd.Time && other.TimeEnd.Time <= TimeEnd.Time) return true;
		return false;
	}
	public ArchiveTimeStampInterval GetIntersection(ArchiveTimeStampInterval other) {
		// Returns a fresh copy of this interval, not this instance.
		if (other.Contains(this)) return new ArchiveTimeStampInterval(TimeStart, TimeEnd);
		// An overlap yields the later start and the earlier end, so 01:00-05:00 with 03:00-08:00
		// gives 03:00-05:00; no overlap returns null.
		if (TimeStart.Time <= other.TimeStart.Time && other.TimeStart.Time <= TimeEnd.Time || TimeStart.Time <= other.TimeEnd.Time && other.TimeEnd.Time <= TimeEnd.Time) return new ArchiveTimeStampInterval(ArchiveTimeStamp.Max(TimeStart, other.TimeStart), ArchiveTimeStamp.Min(TimeEnd, other.TimeEnd));
		return null;
	}

	#endregion

	#region Static Methods

	public static List<ArchiveTimeStampInterval> MergeIntervals(List<ArchiveTimeStampInterval> first, List<ArchiveTimeStampInterval> second) {
		var result = new List<ArchiveTimeStampInterval>();
		var firstIsNotValid = first == null || first.Count == 0;
		var secondIsNotValid = second == null || second.Count == 0;
		if (firstIsNotValid && secondIsNotValid) return result;
		// When one list is null or empty, the other list instance itself is returned, unsorted and
		// unmerged.
		if (firstIsNotValid && !secondIsNotValid) return second;
		if (!firstIsNotValid && secondIsNotValid) return first;
		var timestamps = new List<ArchiveTimeStampInterval>();
		timestamps.AddRange(first);
		timestamps.AddRange(second);
		// Sorting by start lets one pass merge, because each later interval can only overlap the
		// current run; ties put the earlier end first.
		var timestampsOrdered = timestamps.OrderBy(i => i.TimeStart.Time).ThenBy(i => i.TimeEnd).ToList();
		ArchiveTimeStampInterval tempInterval = null;
		foreach (var timestamp in timestampsOrdered) {
			if (tempInterval == null) {
				tempInterval = new ArchiveTimeStampInterval(timestamp.TimeStart, timestamp.TimeEnd);
			} else if (tempInterval.Contains(timestamp)) {
				continue;
			} else if (tempInterval.Contains(timestamp.TimeStart)) {
				tempInterval = new ArchiveTimeStampInterval(tempInterval.TimeStart, timestamp.TimeEnd);
			} else {
				result.Add(tempInterval);
				tempInterval = new ArchiveTimeStampInterval(timestamp.TimeStart, timestamp.TimeEnd);
			}
		}
		// Flushes the last open run.
		if (tempInterval != null) result.Add(tempInterval);
		return result;
	}

	#endregion


}
