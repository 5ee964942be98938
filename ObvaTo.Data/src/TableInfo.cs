/*
 * Describes one table kept for an equipment type: the parameter id, the key type, the fields,
 * integrators and event pairs, whether it is an archive and over what time span, and row limits.
 * Every constructor overload forwards to the last one. They default the archive flag to false, the
 * span to ArchiveTimeSpan.Empty, row counts to 0 and archive indexes to null, or convert an
 * ArchiveTypeEnum with ArchiveTimeSpan.FromArchiveType. The collections and EquipTypeInfo are
 * filled in later through internal setters. The methods then read that state to build XPO class
 * metadata, collect the unit groups the fields use and work out the archive type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data {
    public class TableInfo {

        public EquipTypeInfo EquipTypeInfo { get; internal set; }
        public int ParamId { get; private set; }
        public TableKeyTypeEnum KeyType { get; private set; }
        /// <summary>
        /// These start as empty read-only collections, so enumerating them, as
        /// GetUsedMeasureUnitGroups does, works before the real lists are assigned.
        /// </summary>
        public ReadOnlyCollection<TableFieldInfo> Fields { get; internal set; } = new ReadOnlyCollection<TableFieldInfo>(new List<TableFieldInfo>());
        public ReadOnlyCollection<TableIntegrator> Integrators { get; internal set; } = new ReadOnlyCollection<TableIntegrator>(new List<TableIntegrator>());
        public ReadOnlyCollection<TableEventPair> EventPairs { get; internal set; } = new ReadOnlyCollection<TableEventPair>(new List<TableEventPair>());

        public bool IsArchive { get; private set; }
        public ArchiveTimeSpan Span { get; private set; }

        public string Postfix { get; internal set; }

        public int MaxRowCount { get; internal set; }
        public int RowLength { get; internal set; }
        public TimeSpan? CreatingRowTime { get; internal set; }

        /// <summary>
        /// Null unless indexes were passed; when set, it holds them distinct and in ascending
        /// order.
        /// </summary>
        public ReadOnlyCollection<int> ArchiveIndexes { get; internal set; }

        internal TableInfo(int paramId, TableKeyTypeEnum keyType)
            : this(paramId, keyType, false, ArchiveTimeSpan.Empty, 0, 0) { }
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, int maxRowCount, int rowLength)
            : this(paramId, keyType, false, ArchiveTimeSpan.Empty, maxRowCount, rowLength) { }

        /// <summary>Архив с ключом по времени.</summary>
        internal TableInfo(int paramId, ArchiveTypeEnum archiveType, int maxRowCount)
            : this(paramId, TableKeyTypeEnum.Time, true, archiveType, maxRowCount) { }
        /// <summary>
        /// The ArchiveTypeEnum overloads convert the type to a span with
        /// ArchiveTimeSpan.FromArchiveType before forwarding.
        /// </summary>
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTypeEnum archiveType)
            : this(paramId, keyType, isArchive, ArchiveTimeSpan.FromArchiveType(archiveType), 0, 0) { }
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTypeEnum archiveType,
            int maxRowCount)
            : this(paramId, keyType, isArchive, ArchiveTimeSpan.FromArchiveType(archiveType), maxRowCount, 0) { }
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTypeEnum archiveType,
            int maxRowCount, int rowLength)
            : this(paramId, keyType, isArchive, ArchiveTimeSpan.FromArchiveType(archiveType), maxRowCount, rowLength) { }
        /// <summary>
        /// Because archiveIndexes is a params array, calling this overload with no indexes passes
        /// an empty array and gives an empty ArchiveIndexes. The overloads without it pass null and
        /// leave ArchiveIndexes null.
        /// </summary>
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTypeEnum archiveType,
            int maxRowCount, int rowLength, params int[] archiveIndexes)
            : this(paramId, keyType, isArchive, ArchiveTimeSpan.FromArchiveType(archiveType), maxRowCount, rowLength, archiveIndexes) { }

        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive)
            : this(paramId, keyType, isArchive, ArchiveTimeSpan.Empty, 0, 0) { }
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTimeSpan archiveTimeSpan)
            : this(paramId, keyType, isArchive, archiveTimeSpan, 0, 0) { }
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTimeSpan archiveTimeSpan,
            int maxRowCount)
            : this(paramId, keyType, isArchive, archiveTimeSpan, maxRowCount, 0) { }
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTimeSpan archiveTimeSpan,
            int maxRowCount, int rowLength)
            : this(paramId, keyType, isArchive, archiveTimeSpan, maxRowCount, rowLength, null) { }
        internal TableInfo(int paramId, TableKeyTypeEnum keyType, bool isArchive, ArchiveTimeSpan archiveTimeSpan,
            int maxRowCount, int rowLength, int[] archiveIndexes) {
            ParamId = paramId;
            KeyType = keyType;
            IsArchive = isArchive;
            Span = archiveTimeSpan;
            MaxRowCount = maxRowCount;
            RowLength = rowLength;
            if (archiveIndexes != null)
                ArchiveIndexes = new ReadOnlyCollection<int>(archiveIndexes.Distinct().OrderBy(c => c).ToArray());
        }

        /// <summary>
        /// Both overloads hand an XPO dictionary, this table and the table type to
        /// VspDataHelper.CreateSpDataTableInfoClass; this one takes the dictionary from
        /// session.SessionSpData.
        /// </summary>
        public XPClassInfo GetXPClassInfo(VspDataSessionBase session, ArchiveTableTypeEnum archiveTableType)
            => VspDataHelper.CreateSpDataTableInfoClass(session.SessionSpData.Dictionary, this, archiveTableType);
        public XPClassInfo GetXPClassInfo(DevExpress.Xpo.Session sessionSpData, ArchiveTableTypeEnum archiveTableType)
            => VspDataHelper.CreateSpDataTableInfoClass(sessionSpData.Dictionary, this, archiveTableType);
        /// <summary>
        /// Collects the unit group of each field that has a present storage and a unit group other
        /// than None, and the set drops duplicates. With forReport, a ThermalEnergy, Volume or
        /// Weight group also adds ThermalPower, VolumeExpense or WeightExpense respectively.
        /// </summary>
        public HashSet<MeasureUnitGroupInfo> GetUsedMeasureUnitGroups(bool forReport = false) {
            HashSet<MeasureUnitGroupInfo> measureUnitGroups = new HashSet<MeasureUnitGroupInfo>();
            foreach (TableFieldInfo field in Fields) {
                // The null-conditional access skips fields whose Settings is null.
                if ((field.StorePresent != null) && (field.Settings?.MeasureUnitGroup != null) && (field.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)) {
                    measureUnitGroups.Add(field.Settings.MeasureUnitGroup);
                    if (forReport) {
                        switch (field.Settings.MeasureUnitGroup.Type) {
                            case MeasureUnitGroupTypeEnum.ThermalEnergy:
                                measureUnitGroups.Add(MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.ThermalPower, true));
                                break;
                            case MeasureUnitGroupTypeEnum.Volume:
                                measureUnitGroups.Add(MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.VolumeExpense, true));
                                break;
                            case MeasureUnitGroupTypeEnum.Weight:
                                measureUnitGroups.Add(MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.WeightExpense, true));
                                break;
                        }
                    }
                }
            }
            return measureUnitGroups;
        }
        /// <summary>
        /// Tries the archive types in PollDataCommonHelper.ArchiveTypesAtPollOrder and returns the
        /// first whose table in EquipTypeInfo is this same instance, compared by reference. Only if
        /// none matches is the type derived from Span. EquipTypeInfo must be set by then unless
        /// that list is empty.
        /// </summary>
        public ArchiveTypeEnum GetArchiveType() {
            foreach (ArchiveTypeEnum archiveType in PollDataCommonHelper.ArchiveTypesAtPollOrder)
                if (EquipTypeInfo.FindArchiveTable(archiveType) == this)
                    return archiveType;
            return ArchiveTimeSpan.GetArchiveType(Span);
        }
    }
}
