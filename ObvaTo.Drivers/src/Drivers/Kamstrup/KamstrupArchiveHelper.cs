/*
 * Plans the paged reading of a device archive. From the task's requested range it works out how
 * many records are wanted and splits them into packages of at most MAX_PACKAGE_SIZE records, each
 * with an offset and a size. Only packages in the Filled state advance the next offset, so a
 * package must be Filled before GoToTheNextPackage or HaveNextPackage is used, while
 * RefreshLastPackage rebuilds an unfinished last package. Inside a package the caller walks
 * tableFields with a field cursor, which each new package resets. Array format 63 addresses
 * records by time measured from the device clock, 64 by index, and any other format completes the
 * task with FormatDisabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers.Drivers.Kamstrup;

public class KamstrupArchiveHelper {
    /// <summary>
    /// Upper bound on records per package, 16 unless the constructor is given another value;
    /// offsets advance by this amount per Filled package.
    /// </summary>
    public readonly int MAX_PACKAGE_SIZE;

    /// <summary>
    /// Packages in request order; the last one is the one being filled, and only Filled ones count
    /// toward offsets, sizes and record lookup.
    /// </summary>
    internal List<KamstrupArchivePackage> Packages = new();

    /// <summary>
    /// Only read here: subtracted from time-based offsets except when reading events.
    /// </summary>
    internal int UnknownEmptyRecordCount;

    /// <summary>
    /// Dates reported through AddEmptyRecord; their count is added to time-based offsets and enters
    /// the remaining-record test in HaveNextPackage.
    /// </summary>
    internal List<DateTime> KnownEmptyRecordDates = new();

    public DateTime deviceTime { get; }

    private EquipTask equipTask;
    private IList<TableFieldInfo> tableFields;
    private IList<TableFieldInfo> unitFields;
    private int fieldIndex;

    /// <summary>
    /// Number of records the requested range spans, counting both ends; fixed in the constructor.
    /// </summary>
    private int allRecordsCount;

    public KamstrupArchiveHelper(DateTime deviceTime, EquipTask equipTask, IList<TableFieldInfo> tableFields,
        IList<TableFieldInfo> unitFields, int maxPackageSize = 16) {
        this.deviceTime = deviceTime;
        this.equipTask = equipTask;
        this.tableFields = tableFields;
        this.unitFields = unitFields;
        this.MAX_PACKAGE_SIZE = maxPackageSize;

        // Format 63 counts the step distance between the range's start and end times plus one, so
        // stamps three steps apart give 4 records.
        if (equipTask.ReqParam.ArrayFormat == 63) {
            var minTime = new ArchiveTimeStamp(equipTask.Span,
                equipTask.Range.Start.GetTime());
            var maxTime = new ArchiveTimeStamp(equipTask.Span,
                equipTask.Range.End.GetTime());
            this.allRecordsCount = ArchiveTimeStamp.GetDifferenceAbs(minTime, maxTime) + 1;
        } else if (equipTask.ReqParam.ArrayFormat == 64) {
            allRecordsCount = equipTask.Range.End.GetIndex() - equipTask.Range.Start.GetIndex() + 1;
        } else {
            // With an unsupported format the task is completed and no package is created, so
            // Packages stays empty.
            equipTask.Complete(ErrorEnum.FormatDisabled);
            return;
        }

        // No package is Filled yet, so the first offset is just the range-based base value.
        Packages.Add(new KamstrupArchivePackage(GetCurrentPackageOffset(), GetCurrentPackageSize()));
    }

    public TableFieldInfo GetCurrentField() {
        if (fieldIndex >= tableFields.Count) return null;
        return tableFields[fieldIndex];
    }

    public TableFieldInfo GetUnitFieldByFieldName(string name) {
        // Prefix match on the first unit field whose name starts with name; FindIndex yields -1
        // when none matches, and a failed lookup returns null.
        if (unitFields.TryGetValue(unitFields.FindIndex(field => field.Name.StartsWith(name)), out var result))
            return result;
        return null;
    }

    public bool HaveNextField() {
        // True only if another field follows the current one, so it is false while the cursor is
        // on the last field.
        return fieldIndex + 1 < this.tableFields.Count();
    }

    public void GoToTheNextField() {
        fieldIndex++;
    }

    public bool HaveNextPackage() {
        // Every package must be Filled before this is asked; an unfinished one throws.
        if (Packages.Any(pack => pack.Status != KamstrupArchivePackageStatus.Filled))
            throw new Exception("Нельзя использовать Package в данном контексте");

        // For events, known empty dates raise the count still wanted: 40 wanted, 32 read and 8
        // empty give 16, so reading continues.
        if (equipTask.ReqParam.FunctionNumber == OPERATION.ARCHIVE_READ_GET_EVENTS) {
            var actualRecordsCount = 0;
            Packages.ForEach(pack => actualRecordsCount += pack.Records.Count);
            return allRecordsCount - actualRecordsCount + KnownEmptyRecordDates.Count > 0;
        } else if (equipTask.ReqParam.FunctionNumber == 103) {
            var actualRecordsCount = 0;
            Packages.ForEach(pack => actualRecordsCount += pack.Records.Count);
            return actualRecordsCount < allRecordsCount;
        }

        // Other archives count known empty dates as already covered, so the same 40, 32 and 8 give
        // 0 and reading stops.
        var actualRecordsCount2 = 0;
        Packages.ForEach(pack => actualRecordsCount2 += pack.Records.Count);
        return allRecordsCount - actualRecordsCount2 - KnownEmptyRecordDates.Count > 0;
    }

    public void GoToTheNextPackage() {
        fieldIndex = 0;
        // Parse-only tasks get a package without an offset; otherwise the offset comes from the
        // Filled packages so far, which must include the one just finished.
        if (equipTask.IsParseOnly) {
            Packages.Add(new KamstrupArchivePackage(GetCurrentPackageSize()));
        } else {
            Packages.Add(new KamstrupArchivePackage(GetCurrentPackageOffset(), GetCurrentPackageSize()));
        }
    }

    public void AddEmptyRecord(DateTime emptyRecordDate) {
        KnownEmptyRecordDates.Add(emptyRecordDate);
    }

    public void RefreshLastPackage() {
        // Only an unfinished last package may be rebuilt, and Last needs at least one package.
        if (Packages.Last().Status == KamstrupArchivePackageStatus.Filled)
            throw new Exception("Нельзя использовать Package в данном контексте");

        if (equipTask.IsParseOnly) {
            Packages[Packages.Count - 1] = new KamstrupArchivePackage(GetCurrentPackageSize());
        } else if (equipTask.ReqParam.FunctionNumber == OPERATION.ARCHIVE_READ_GET_EVENTS) {
            var timeStamp = this.GetDateTimeByOffset(-Packages.Last().Offset);
            var trashRecordTime =
                new ArchiveTimeStamp(equipTask.Span, timeStamp);

            if (ArchiveTimeStamp.GetDifferenceAbs(equipTask.ArchiveRange.TimeStart, trashRecordTime) == 0) {
                Packages.RemoveAt(Packages.Count - 1);
                return;
            }

            // Rebuilding recomputes offset and size, so empty records noted since the package was
            // created shift where it starts.
            Packages[Packages.Count - 1] = new KamstrupArchivePackage(GetCurrentPackageOffset(), GetCurrentPackageSize());
        } else {
            Packages[Packages.Count - 1] = new KamstrupArchivePackage(GetCurrentPackageOffset(), GetCurrentPackageSize());
        }
    }

    private int GetCurrentPackageOffset() {
        // dif is the signed step count from the requested end time to the device time: an end
        // three steps earlier gives 3, three steps later gives -3.
        if (equipTask.ReqParam.ArrayFormat == 63) {
            var requestedRecordTime =
                new ArchiveTimeStamp(equipTask.Span, equipTask.Range.End.GetTime());
            var deviceStamp = new ArchiveTimeStamp(equipTask.Span, this.deviceTime);
            int dif = (requestedRecordTime <= deviceStamp ? 1 : -1)
                      * ArchiveTimeStamp.GetDifferenceAbs(requestedRecordTime, deviceStamp);

            // With 2 Filled packages of 16, dif 3 and 1 known empty date, the event offset is 36.
            if (equipTask.ReqParam.FunctionNumber == OPERATION.ARCHIVE_READ_GET_EVENTS) {
                return Packages.Where(pack => pack.Status == KamstrupArchivePackageStatus.Filled).Count()
                       * MAX_PACKAGE_SIZE + dif
                       + KnownEmptyRecordDates.Count;
            }

            // Current data is always requested at offset 1.
            if (equipTask.ReqParam.FunctionNumber == OPERATION.GET_CURRENT_DATA)
                return 1;

            // Other time archives also subtract unknown empty records: 2 Filled, dif 3, 1 unknown
            // and 1 known give 35.
            return Packages.Where(pack => pack.Status == KamstrupArchivePackageStatus.Filled).Count()
                   * MAX_PACKAGE_SIZE + dif
                   - UnknownEmptyRecordCount
                   + KnownEmptyRecordDates.Count;
        }

        if (equipTask.ReqParam.ArrayFormat == 64) {
            // Index-based offset is the range start plus one package size per Filled package, so
            // start 5 and one Filled package of 16 give 21.
            return Packages.Where(pack => pack.Status == KamstrupArchivePackageStatus.Filled).Count()
                   * MAX_PACKAGE_SIZE + equipTask.Range.Start.GetIndex();
        }

        equipTask.Complete(ErrorEnum.FormatDisabled);
        return 0;
    }

    private int GetCurrentPackageSize() {
        // Events always ask for a full package; when they end is decided by HaveNextPackage, not
        // by the size.
        if (equipTask.ReqParam.FunctionNumber == OPERATION.ARCHIVE_READ_GET_EVENTS) {
            return MAX_PACKAGE_SIZE;
        }

        // Current data takes the table's maximum row count, not MAX_PACKAGE_SIZE.
        if (equipTask.ReqParam.FunctionNumber == OPERATION.GET_CURRENT_DATA)
            return this.equipTask.TableInfo.MaxRowCount;

        // Others get the remainder after Filled packages, capped at the maximum: 40 records with 2
        // Filled packages of 16 give 8.
        return Math.Min(MAX_PACKAGE_SIZE, this.allRecordsCount -
                                          Packages.Where(pack => pack.Status == KamstrupArchivePackageStatus.Filled)
                                              .Count() * MAX_PACKAGE_SIZE);
    }

    /// <summary>
    /// Moves the device time by offset steps of the task's span; RefreshLastPackage passes a
    /// negated package offset.
    /// </summary>
    public DateTime GetDateTimeByOffset(int offset)
        => ArchiveTimeStamp.Move(equipTask.Span, this.deviceTime, offset);

    public KamstrupArchiveRecord FindRecordByTask(TableKey rowKey) {
        // Only Filled packages are searched, in package order, and the first match is returned.
        var packages = Packages.Where(p => p.Status == KamstrupArchivePackageStatus.Filled);
        if (equipTask.ReqParam.ArrayFormat == 63) {
            foreach (var package in packages)
            foreach (var record in package.Records) {
                // Records without a time are skipped.
                if (record.TableKey.GetTime() == DateTime.MinValue) continue;

                var recordStamp =
                    new ArchiveTimeStamp(equipTask.Span, record.TableKey.GetTime());
                var rowStamp = new ArchiveTimeStamp(equipTask.Span, rowKey.GetTime());

                // A record matches when its time and the row's time are zero steps apart at the
                // task's span.
                if (ArchiveTimeStamp.GetDifferenceAbs(recordStamp, rowStamp) == 0)
                    return record;
            }
        } else if (equipTask.ReqParam.ArrayFormat == 64) {
            foreach (var package in packages)
            foreach (var record in package.Records)
                if (record.TableKey.GetIndex() == rowKey.GetIndex())
                    return record;
        } else {
            equipTask.Complete(ErrorEnum.FormatDisabled);
            return null;
        }

        return null;
    }
}
