/*
 * Turns archived equipment readings into display rows and measuring-scheme rows. MakePresent steps
 * through natural archive rows one timestamp at a time. It maps each timestamp to a contract
 * period chosen from the ordered equipment settings, integrates counters into deltas and totals,
 * converts units and returns present rows. MakeMeasureSchemeData builds scheme rows from present
 * rows using the field list that GetMsPresentFields produces, then runs season, event and scheme
 * analysis. LoadPresent and LoadMsPresent read stored rows, optionally limited to selected
 * columns, and MakeView and MakeViewScheme prepare stored rows for display. These walks expect row
 * lists sorted ascending by timestamp, and they pass intermediate values through shared mutable
 * field and integrator objects rather than through return values.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Apart from the isTotals table, the class holds no state. Its methods work on the sessions,
    /// lists and row objects passed in, and several of them change those objects in place, for
    /// example by inserting a preceding-period row into the caller's list.
    /// </summary>
    public static class PresentHelper
    {
        /// <summary>
        /// GetMsPresentFields iterates this array so that each archive parameter yields its delta
        /// entry (false) before its total entry (true). The order of the two values fixes the order
        /// of parameter entries in the returned field list.
        /// </summary>
        private static bool[] isTotals = new bool[] { false, true };

        /// <summary>
        /// Loads measuring-scheme archive rows in an inclusive timestamp range, sorted ascending.
        /// When fields is given, only the base columns and the requested scheme fields are selected
        /// into new objects.
        /// </summary>
        public static LoadMeasureSchemeDataResult LoadMsPresent(Session sessionSpData, DbMeasureScheme dbMeasureScheme, SchemeInfo schemeInfo, ArchiveTypeEnum archiveType, ArchiveTimeStampInterval timeStampInterval, HashSet<string> fields = null)
        {
            XPClassInfo xpoClassScheme;
            List<DbArchiveMeasureScheme> rowsScheme;
            CriteriaOperator c;
            // Rows match on the scheme id and on an integer TimeStamp between the two interval
            // ends, both included. The ends go through ToInt, so they must use the same timestamp
            // encoding as the stored rows.
            c = CriteriaOperator.And(new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(dbMeasureScheme.Id), BinaryOperatorType.Equal), new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual), new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));
            SortingCollection s;
            // Ascending order matters because MakeViewScheme treats the first row as the candidate
            // preceding-period row, and other methods here scan row lists forward only.
            s = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
            // The persistent class is resolved per archive type. Both the projected query and the
            // full-object query below read from this same class.
            xpoClassScheme = schemeInfo.GetXPClassInfo(sessionSpData, archiveType);
            if (fields != null)
            {
                CriteriaOperatorCollection properties;
                Dictionary<XPMemberInfo, int> objPresentFieldIndexes;
                DbArchiveMeasureScheme obj;
                // The seven fixed columns are read back below by position 0 to 6, so adding or
                // reordering a column here means changing those indexes too.
                properties = new CriteriaOperatorCollection();
                properties.Add(DbArchiveMeasureScheme.Fields.TimeStamp);
                properties.Add(DbArchiveMeasureScheme.Fields.Property);
                properties.Add(DbArchiveMeasureScheme.Fields.RowVersion);
                properties.Add(DbArchiveMeasureScheme.Fields.SourceTime);
                properties.Add(DbArchiveMeasureScheme.Fields.SourceEvents);
                properties.Add(DbArchiveMeasureScheme.Fields.Time);
                properties.Add(DbArchiveMeasureScheme.Fields.Events);
                objPresentFieldIndexes = new Dictionary<XPMemberInfo, int>();
                // Only scheme fields whose names are in fields are selected. A requested name that
                // matches no scheme field is ignored without error.
                foreach (SchemeFieldInfo fieldInfo in schemeInfo.GetFields())
                {
                    if (fields.Contains(fieldInfo.Name))
                    {
                        // The index stored for each member is its column position in the selected
                        // row, after the seven fixed columns.
                        objPresentFieldIndexes.Add(xpoClassScheme.GetMember(fieldInfo.Name), properties.Count);
                        properties.Add(new OperandProperty(fieldInfo.Name)); 
                    }
                }
                // SelectData returns one object array per stored row, with values in the order of
                // properties and rows in the sort order given.
                List<object[]> objRows = sessionSpData.SelectData(xpoClassScheme, properties, c, null, null, false, 0, 0, s);
                rowsScheme = new List<DbArchiveMeasureScheme>();
                foreach (object[] objRow in objRows)
                {
                    // Each selected row becomes a newly created object filled by hand, so only the
                    // fixed columns and the requested fields carry stored values. Other members
                    // keep whatever CreateNewObject gives them.
                    obj = (DbArchiveMeasureScheme)xpoClassScheme.CreateNewObject(sessionSpData);
                    obj.Key.MeasureSchemeId = dbMeasureScheme.Id;
                    obj.Key.TimeStamp = (int)objRow[0];
                    obj.Property = (int)objRow[1];
                    // RowVersion is set by member name rather than through a typed property, and
                    // the boxed column value is passed through unchanged.
                    obj.SetMemberValue("RowVersion", objRow[2]);
                    // The casts of TimeStamp, Property, SourceTime and Time require those columns
                    // to be non-null in storage. The string columns may be null.
                    obj.SourceTime = (DateTime)objRow[3];
                    obj.SourceEvents = (string)objRow[4];
                    obj.Time = (DateTime)objRow[5];
                    obj.Events = (string)objRow[6];
                    foreach (KeyValuePair<XPMemberInfo, int> objPresentFieldIndex in objPresentFieldIndexes)
                    {
                        // A null column value is skipped rather than written, so that member keeps
                        // its default from object creation.
                        if (objRow[objPresentFieldIndex.Value] != null)
                        {
                            objPresentFieldIndex.Key.SetValue(obj, objRow[objPresentFieldIndex.Value]);
                        }
                    }
                    rowsScheme.Add(obj);
                }
            }
            else
            {
                // With no field filter, full objects are loaded with the same criteria and sort.
                // The 0 argument places no limit on the number of rows.
                rowsScheme = sessionSpData.GetObjects(xpoClassScheme, c, s, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();
            }
            return new LoadMeasureSchemeDataResult(rowsScheme);
        }

        /// <summary>
        /// The first five entries are always the archive period and the source and scheme events,
        /// each as text plus a parsed object. MakeViewScheme looks them up by name. Parameter
        /// fields follow: a delta for each archive parameter that has one, then a total if it
        /// exists.
        /// </summary>
        public static List<MsPresentField> GetMsPresentFields(SchemeInfo schemeInfo, XPClassInfo xpoClassScheme, List<MeasureSchemeParamInfo> msParams, XPClassInfo xpoClassSource, TableInfo tableInfo)
        {
            List<MsPresentField> msPresentFields;
            MeasureSchemeParamInfo msParam;
            MsPresentField objMpVal;
            msPresentFields = new List<MsPresentField>();
            // The archive-period entry takes the base unit of the TimeSpan group as its unit, so
            // MakeViewScheme can convert the period length in seconds into a chosen view unit.
            objMpVal = new MsPresentField(xpoClassScheme.GetMember(VspDataHelper.NameOfArchivePeriod), null, false);
            msPresentFields.Add(objMpVal);
            objMpVal.MeasureUnit = MeasureUnitHelper.MeasureUnitGroups[MeasureUnitGroupTypeEnum.TimeSpan].BaseMeasureUnit;
            // The text event members and their parsed _Object companions are looked up by name.
            // MakeViewScheme later fills each _Object member from the matching text member.
            msPresentFields.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.SourceEvents), null,false, true));
            msPresentFields.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.SourceEvents+ "_Object"), null, false, true));
            msPresentFields.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.Events), null, false, true));
            msPresentFields.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.Events + "_Object"), null, false, true));
            // Only parameters flagged Archive produce entries. Each of them is visited twice
            // through isTotals, first for the delta and then for the total.
            foreach (SchemeParamInfo schemeParam in schemeInfo.AllSchemeParams)
            {
                if (schemeParam.MeasureType.HasFlag(MeasureTypeEnum.Archive))
                {
                    // msParams may be null, as it is when MakeViewScheme calls this method. No
                    // parameter then finds a match, and no source member is linked.
                    msParam = msParams?.FirstOrDefault(c => c.SchemeParam == schemeParam);
                    foreach (bool isTotal in isTotals)
                    {
                        // Together, the two conditions require ExistDelta for the delta entry and
                        // ExistTotal for the total entry. Example: ExistDelta true and ExistTotal
                        // false give one delta entry; both true give two entries.
                        if (!isTotal || schemeParam.CommonParam.ExistTotal)
                        {
                            if (isTotal || schemeParam.CommonParam.ExistDelta)
                            {
                                // The member name comes from GetFieldName with the isTotal flag,
                                // so the delta and total of one parameter go to different members
                                // of the scheme class.
                                objMpVal = new MsPresentField(xpoClassScheme.GetMember(schemeParam.GetFieldName(null, isTotal)), schemeParam, isTotal);
                                // A parameter without a unit group leaves MeasureUnit null, and
                                // MakeViewScheme then never converts that field.
                                objMpVal.MeasureUnit = schemeParam.CommonParam.UnitGroup?.BaseMeasureUnit;
                                // A source member is linked only when the parameter maps to a
                                // field of the source table.
                                if (msParam?.ArchiveMeasureParam != null && xpoClassSource != null && tableInfo != null)
                                {
                                    // FindField resolves the table field for this archive
                                    // parameter, choosing the delta or total variant by isTotal. A
                                    // null result leaves the entry without a source.
                                    TableFieldInfo tableFieldInfo = tableInfo.EquipTypeInfo.FindField(msParam.ArchiveMeasureParam, tableInfo, isTotal);
                                    if (tableFieldInfo != null)
                                    {
                                        // SourceMember is what MakeMeasureSchemeData reads from
                                        // each source row and what GetRequiredFields turns into a
                                        // required column name.
                                        objMpVal.SourceMember = xpoClassSource.GetMember(tableFieldInfo.Name);
                                    }
                                }
                                msPresentFields.Add(objMpVal);
                            }
                        }
                    }
                }
            }
            return msPresentFields;
        }

        /// <summary>
        /// Lists the source columns needed to build scheme rows. For an integrated field, both its
        /// delta and total are required, plus the linked total integrator's fields when they are in
        /// the same table.
        /// </summary>
        public static HashSet<string> GetRequiredFields(TableInfo tableInfo, List<MsPresentField> msPresentFields, HashSet<EquipEventGroup> eventGroups)
        {
            HashSet<string> requiredFields;
            TableIntegrator tableIntegrator;
            requiredFields = new HashSet<string>();
            // The key columns take the "Key." prefix because they are members of the composite
            // key. The bookkeeping columns are listed even when no scheme field is linked.
            requiredFields.Add("Key." + DbBaseArchive.StoreFields.EquipId);
            requiredFields.Add("Key." + DbBaseArchive.StoreFields.TimeStamp);
            requiredFields.Add(DbBaseArchive.StoreFields.Property);
            requiredFields.Add(DbBaseArchivePresent.StoreFields.SourceRowVersion);
            requiredFields.Add(DbBaseArchivePresent.StoreFields.SourceTime);
            requiredFields.Add(DbBaseArchive.StoreFields.Time);
            foreach (MsPresentField msPresentField in msPresentFields)
            {
                // Entries without a source member, such as the period and event entries, need no
                // source column.
                if (msPresentField.SourceMember != null)
                {
                    string field;
                    field = msPresentField.SourceMember.Name;
                    // The first integrator whose delta or total column matches is used. The
                    // assignment inside the condition keeps it for the branch body.
                    if ((tableIntegrator = tableInfo.Integrators.FirstOrDefault(c => c.DeltaField.Name == field || c.TotalField.Name == field)) != null)
                    {
                        requiredFields.Add(tableIntegrator.DeltaField.Name);
                        requiredFields.Add(tableIntegrator.TotalField.Name);
                        // A MakeTotal integrator takes its totals from a separate total
                        // integrator. That integrator's columns are added only when it lives in
                        // this same table; columns of another table are not added here.
                        if (tableIntegrator.Type == TableIntegratorTypeEnum.MakeTotal)
                        {
                            TableIntegratorBag totalBag = tableInfo.EquipTypeInfo.FindTotalIntegrator(tableInfo, tableIntegrator);
                            if (totalBag != null && totalBag.Table == tableInfo)
                            {
                                requiredFields.Add(totalBag.TableIntegrator.DeltaField.Name);
                                requiredFields.Add(totalBag.TableIntegrator.TotalField.Name);
                            }
                        }
                    }
                    else
                    {
                        requiredFields.Add(field);
                    }
                }
            }
            // Each used event group with an event pair in this table adds the raw data column and
            // the text column. A group without a pair in this table adds nothing.
            foreach (EquipEventGroup eventGroup in eventGroups)
            {
                TableEventPair eventPair;
                if ((eventPair = tableInfo.EventPairs.FirstOrDefault(c => c.EventGroup == eventGroup)) != null)
                {
                    requiredFields.Add(eventPair.DataField.Name);
                    requiredFields.Add(eventPair.TextField.Name);
                }
            }
            // Because the result is a set, a column named by several fields or integrators appears
            // only once.
            return requiredFields;
        }

        /// <summary>
        /// Asks SchemeHelper for the event groups in use and wraps each one as a BitNumberGroup
        /// that carries its name and number style. An empty set gives a collection with no groups.
        /// </summary>
        public static BitNumberGroupCollection GetUsedEquipEventGroupCollection(TableInfo tableInfo, int? equipSystemNumber, List<MeasureSchemeParamInfo> msParams, SchemeSystemTypeEnum systemType)
        {
            HashSet<EquipEventGroup> usedEventGroups;
            BitNumberGroupCollection result;
            usedEventGroups = SchemeHelper.GetUsedEquipEventGroups(tableInfo.EquipTypeInfo, tableInfo, equipSystemNumber, msParams, systemType);
            result = new BitNumberGroupCollection();
            // The groups follow the enumeration order of the HashSet, which is not a defined
            // order.
            result.Groups.AddRange(usedEventGroups.Select(it => new BitNumberGroup(it.Name, it.NumberStyle)));
            return result;
        }

        /// <summary>
        /// Prepares scheme rows for display. It adds a row for the preceding period, converts
        /// units, sets period lengths from contract times, parses event XML and attaches the on/off
        /// and approval-absence records that overlap each row.
        /// </summary>
        public static MsMakeViewResult MakeViewScheme(VspDataSessionBase session, DbMeasureScheme dbMeasureScheme, SchemeInfo schemeInfo, ArchiveTypeEnum archiveType, ArchiveTimeStampInterval viewInterval, List<DbArchiveMeasureScheme> rowsScheme, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnitsForView, List<TableContractTimeInfo> tableContractTimes, EquipTypeInfo equipTypeInfo)
        {
            try
            {
                MsMakeViewResult result;
                ArchiveTimeStamp timestampPresentStart;
                int timeStampStart;
                XPClassInfo xpoClassScheme;
                List<MsPresentField> ftFields;
                MsPresentField pfArchivePeriod;
                MsPresentField pfSourceEvents;
                MsPresentField pfSourceEvents_Object;
                MsPresentField pfEvents;
                MsPresentField pfEvents_Object;
                XPMemberInfo pfOnOffRecords;
                XPMemberInfo pfCAARecords;
                DbArchiveMeasureScheme rowBefore;
                TableContractTimeInfo tableContractTime;
                int? tableContractTimeIndex;
                bool loop;
                DbMeasureSchemeOnOffRecord[] onOffRecords;
                DbMeasureSchemeCommercialApprovalAbsenceRecord[] caaRecords;
                result = new MsMakeViewResult();
                // Rows before this start serve only as context. The returned Rows begin at this
                // timestamp.
                timestampPresentStart = viewInterval.TimeStart;
                timeStampStart = timestampPresentStart.ToInt();
                xpoClassScheme = schemeInfo.GetXPClassInfo(session, archiveType);

                // The field list is rebuilt with no parameters, source class or table, so no
                // source members are linked. Here it only drives reading, unit conversion and
                // event parsing of stored members.
                ftFields = GetMsPresentFields(schemeInfo, xpoClassScheme, null, null, null);
                // First throws if one of the five fixed entries is missing, and GetMsPresentFields
                // adds all five unconditionally.
                pfArchivePeriod = ftFields.First(c => c.PresentMember.Name == VspDataHelper.NameOfArchivePeriod);
                pfSourceEvents = ftFields.First(c => c.PresentMember.Name == DbArchiveMeasureScheme.StoreFields.SourceEvents);
                pfSourceEvents_Object = ftFields.First(c => c.PresentMember.Name == DbArchiveMeasureScheme.StoreFields.SourceEvents+"_Object");
                pfEvents = ftFields.First(c => c.PresentMember.Name == DbArchiveMeasureScheme.StoreFields.Events);
                pfEvents_Object = ftFields.First(c => c.PresentMember.Name == DbArchiveMeasureScheme.StoreFields.Events + "_Object");
                // These two members are checked for null inside the row loop, and the record
                // attachment steps are skipped when a member is null.
                pfOnOffRecords = xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.OnOffRecords + "_Object");
                pfCAARecords = xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.CAARecords + "_Object");

                // A field gets a view unit only when its unit has a group and the map holds a unit
                // for that group type. Other fields keep MeasureUnitForView null and are not
                // converted.
                if (measureUnitsForView != null && measureUnitsForView.Count > 0)
                {
                    MeasureUnitInfo measureUnitForView;
                    foreach (MsPresentField ftField in ftFields)
                    {
                        if (ftField.MeasureUnit?.Group != null && measureUnitsForView.TryGetValue(ftField.MeasureUnit.Group.Type, out measureUnitForView))
                        {
                            ftField.MeasureUnitForView = measureUnitForView;
                        }
                    }
                }

                rowBefore = null;
                // As with equipment rows, the preceding period row gives a base and is returned as
                // RowStart only.
                if (timestampPresentStart.Time > ArchiveTimeStamp.MinTimeValue)
                {
                    // The first loaded row is reused when it lies exactly one step before the view
                    // start. Otherwise a bare row with only key and Time is created and inserted
                    // at the front, which changes the caller's rowsScheme list.
                    if (rowsScheme.Count > 0 && rowsScheme[0].Key.TimeStamp == (timestampPresentStart - 1).ToInt())
                    {
                        rowBefore = rowsScheme[0];
                    }
                    else
                    {
                        rowBefore = (DbArchiveMeasureScheme)xpoClassScheme.CreateNewObject(session.SessionSpData);
                        rowBefore.Key.MeasureSchemeId = dbMeasureScheme.Id;
                        rowBefore.Key.TimeStamp = (timestampPresentStart - 1).ToInt();
                        // Time is set to the end of the previous step because the row loop derives
                        // rowTimeStart from Time for every row, including this one.
                        rowBefore.SetMemberValue("Time", (timestampPresentStart - 1).Time);
                        rowsScheme.Insert(0, rowBefore);
                    }
                }

                // A null index means either that no contract times were given or that the list has
                // been fully consumed. In both cases no further entries are considered.
                if (tableContractTimes != null && tableContractTimes.Count > 0)
                {
                    tableContractTimeIndex = 0;
                    tableContractTime = tableContractTimes[tableContractTimeIndex.Value];
                }
                else
                {
                    tableContractTimeIndex = null;
                    tableContractTime = null;
                }

                // The on/off and approval-absence records for the scheme are read once, and each
                // row later keeps only those that overlap its own time window.
                onOffRecords = session.SessionSpDef.Query<DbMeasureSchemeOnOffRecord>().Where(r => r.MeasureSchemeId == dbMeasureScheme).ToArray();
                caaRecords = session.SessionSpDef.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>().Where(r => r.MeasureSchemeId == dbMeasureScheme).ToArray();

                foreach (DbArchiveMeasureScheme rowScheme in rowsScheme)
                {
                    ArchiveTimeStamp timestampArchive;
                    DateTime rowTimeStart;

                    // Each row's archive timestamp is rebuilt with the span of the view start, so
                    // all rows are read in that one span.
                    timestampArchive = new ArchiveTimeStamp(timestampPresentStart.Span, rowScheme.Key.TimeStamp);
                    // A row covers the span ending at Time. Its start is one span earlier plus one
                    // second, so that adjacent rows do not overlap.
                    rowTimeStart = ArchiveTimeStamp.Move(timestampPresentStart.Span, rowScheme.Time, -1).AddSeconds(1);

                    // Example of the walk: entries start on Jan 1 and Mar 1, and a row ends Feb
                    // 28. Entry 0 is taken and the index moves to 1, but Mar 1 is not before Feb
                    // 28, so the loop stops. Entry 1 is checked again for the next row.
                    if (tableContractTimeIndex.HasValue)
                    {
                        do
                        {
                            loop = false;
                            DateTime timestampArchiveEndTime;
                            // The row end used for the comparison is computed with the candidate
                            // entry itself, not with the entry already in use.
                            timestampArchiveEndTime = tableContractTimes[tableContractTimeIndex.Value].ContractEndToContractEndTime(timestampArchive);
                            // This advances to the last contract time that starts before this
                            // row's end. Entry 0 is always used first.
                            if (tableContractTimes[tableContractTimeIndex.Value].TimeStart < timestampArchiveEndTime || tableContractTimeIndex.Value == 0)
                            {
                                tableContractTime = tableContractTimes[tableContractTimeIndex.Value];
                                // Once the last entry is taken, the index becomes null and later
                                // rows keep that entry without checking again.
                                if (tableContractTimeIndex < tableContractTimes.Count - 1)
                                {
                                    tableContractTimeIndex++;
                                }
                                else
                                {
                                    tableContractTimeIndex = null;
                                }
                                if (tableContractTimeIndex.HasValue) 
                                {
                                    loop = true;
                                }
                            }
                        }
                        while (loop);
                    }

                    foreach (MsPresentField ftField in ftFields)
                    {
                        // Value keeps the unconverted stored value; only the row member is
                        // converted.
                        ftField.Value = ftField.PresentMember.GetValue(rowScheme);
                        if (ftField.Value != null && ftField.MeasureUnit != null && ftField.MeasureUnitForView != null && ftField.MeasureUnit != ftField.MeasureUnitForView)
                        {
                            ftField.PresentMember.SetValue(rowScheme, ftField.MeasureUnit.ConvertTo(Convert.ToDouble(ftField.Value), ftField.MeasureUnitForView));
                        }
                    }

                    // With no contract times, the period member keeps its stored value, which the
                    // conversion loop may already have changed.
                    if (tableContractTime != null)
                    {
                        DateTime periodTimeStart;
                        DateTime periodTimeEnd;
                        // The period length is the time from this timestamp's contract start to
                        // the next one's, written in seconds after the conversion loop. Example: a
                        // 31-day month gives 2,678,400.
                        periodTimeStart = tableContractTime.ContractEndToContractStart(timestampArchive).Time;
                        periodTimeEnd = tableContractTime.ContractEndToContractStart(timestampArchive + 1).Time;
                        pfArchivePeriod.PresentMember.SetValue(rowScheme, (periodTimeEnd - periodTimeStart).TotalSeconds);
                    }

                    // Source events are parsed only when equipTypeInfo is given, because the XML
                    // is decoded into that equipment's bit groups. XElement.Parse throws on
                    // malformed text.
                    if (equipTypeInfo != null && pfSourceEvents?.Value != null && pfSourceEvents_Object != null)
                    {
                        pfSourceEvents_Object.PresentMember.SetValue(rowScheme, BitNumberGroupCollection.FromXml(XElement.Parse((string)pfSourceEvents.Value), equipTypeInfo));
                    }
                    // The event text is the Value read for this row in the field loop above.
                    // Scheme events are parsed without any equipment information.
                    if (pfEvents?.Value != null && pfEvents_Object != null)
                    {
                        pfEvents_Object.PresentMember.SetValue(rowScheme, MeasureSchemeEventCollection.FromXml(XElement.Parse((string)pfEvents.Value)));
                    }

                    if (pfOnOffRecords != null)
                    {
                        // A record is attached when it overlaps the row window from rowTimeStart
                        // to the row's Time.
                        pfOnOffRecords.SetValue(rowScheme, new MeasureSchemeOnOffRecordCollection(
                            onOffRecords.Where(r => r.OverlapsWith(rowTimeStart, rowScheme.Time)).ToArray()));
                    }

                    if (pfCAARecords != null)
                    {
                        // The approval-absence collection also receives the scheme's own time
                        // range and the row window, besides the overlapping records.
                        pfCAARecords.SetValue(rowScheme, new MeasureSchemeCommercialApprovalAbsenceRecordCollection(
                            caaRecords.Where(r => r.OverlapsWith(rowTimeStart, rowScheme.Time)).ToArray()
                            , dbMeasureScheme.TimeStart, dbMeasureScheme.TimeEnd
                            , rowTimeStart, rowScheme.Time));
                    }
                    
                    // The preceding row goes through the same conversion and parsing as the others
                    // but is left out of Rows and returned only as RowStart.
                    if (rowScheme.Key.TimeStamp >= timeStampStart)
                    {
                        result.Rows.Add(rowScheme);
                    }
                }
                // Invalid-data marking is applied only to day archives.
                if (archiveType == ArchiveTypeEnum.Day)
                {
                    InvalidDataHelper.FillInvalidData(result.Rows, schemeInfo, measureUnitsForView);
                }
                // RowStart stays null when the view starts at the minimum time. RowEnd is left
                // unset when no row reaches the view start.
                result.RowStart = rowBefore;
                if (result.Rows.Count > 0)
                {
                    result.RowEnd = result.Rows[result.Rows.Count - 1];
                }
                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds scheme rows for each timestamp in the interval from the source present rows, runs
        /// the field handlers, then runs season, event and scheme analysis over the result. Returns
        /// Ok, and the analysis messages go into the context.
        /// </summary>
        public static ErrorEnum MakeMeasureSchemeData(VspDataSessionBase session, MakeMeasureSchemeDataContext context)
        {
            ArchiveTimeStamp timestampArchiveStart;
            ArchiveTimeStamp timestampArchiveEnd;
            XPClassInfo xpoClassSource;
            XPClassInfo xpoClassScheme;
            ReportDataSourceEnum rdsSource;
            List<MsPresentField> mpFieldsNoEvents;
            MsPresentValueObjectContext mpValueObjectContext;
            MsPresentFieldHandlerContext mpFieldHandlerContext;
            MsPresentField mpFieldPeriod;
            ArchiveTimeStamp timestampArchive;
            ArchiveTimeStamp timestampTable;
            int rowSourceIndex;
            int rowSchemeIndex;
            TableInfoBag currentTableBag;
            TableContractTimeInfo tableContractTime;
            int? tableContractTimeIndex;
            bool loop;
            List<DbArchiveMeasureScheme> rowsSchemeResult;
            bool firstRow;
            PollDataTypeEnum pollDataType;
            MeasureSchemeAnalysisContext analysisContext;
            // An empty span falls back to the table's span.
            if (context.ArchiveTimeSpan == ArchiveTimeSpan.Empty)
            {
                // The fallback is written back into the context, so the caller sees the table span
                // afterwards.
                context.ArchiveTimeSpan = context.TableInfo.Span;
            }
            timestampArchiveStart = context.ArchiveTimeStampInterval.TimeStart;
            timestampArchiveEnd = context.ArchiveTimeStampInterval.TimeEnd;
            xpoClassSource = context.XpoClassSource;
            xpoClassScheme = context.SchemeInfo.GetXPClassInfo(session, context.ArchiveType);
            rdsSource = ReportHelper.GetReportDataSource(context.ArchiveType);

            // Event fields are excluded here, so this method never clears, fills or writes them.
            mpFieldsNoEvents = context.Fields.Where(it => !it.IsEvents).ToList();
            // The value-object context holds these same MsPresentField objects, so field handlers
            // see and change the values set in the loop below.
            mpValueObjectContext = new MsPresentValueObjectContext(xpoClassScheme, mpFieldsNoEvents, context.SchemeInfo, context.ArchiveTimeSpan, context.HandlerProperies);

            mpFieldHandlerContext = new MsPresentFieldHandlerContext(mpValueObjectContext);
            // First throws if the period entry is missing. The loop writes its Value, in seconds,
            // for every row.
            mpFieldPeriod = mpFieldsNoEvents.First(c => c.PresentMember.Name == VspDataHelper.NameOfArchivePeriod);

            timestampArchive = timestampArchiveStart;
            rowSourceIndex = 0;
            rowSchemeIndex = 0;
            
            currentTableBag = new TableInfoBag(context.TableInfo, context.ArchiveTimeSpan);
            // Without settings, a default settings object supplies the contract times for all
            // rows, and the settings walk below is skipped.
            if (context.EquipSettingsList.Count > 0)
            {
                tableContractTimeIndex = 0;
                tableContractTime = context.TableInfo.EquipTypeInfo.GetTableContractTime(context.EquipSettingsList[tableContractTimeIndex.Value], currentTableBag);
            }
            else
            {
                tableContractTimeIndex = null;
                tableContractTime = context.TableInfo.EquipTypeInfo.GetTableContractTime(new EquipSettingsInfo(), currentTableBag);
            }

            rowsSchemeResult = new List<DbArchiveMeasureScheme>();
            firstRow = true;
            // The loop runs over every archive step from start to end, both included, whether or
            // not a source row exists at that step.
            while (timestampArchive <= timestampArchiveEnd)
            {
                int timestampArchiveInt;
                DateTime timestampTableTimeEnd;
                DbBaseArchivePresent rowSource;
                DbArchiveMeasureScheme rowScheme;
                timestampArchiveInt = timestampArchive.ToInt();
                // The archive timestamp is treated as a contract-period end and mapped back to its
                // contract start. The period's end time then decides which settings entry applies.
                timestampTable = tableContractTime.ContractEndToContractStart(timestampArchive);
                timestampTableTimeEnd = tableContractTime.ContractStartToContractEndTime(timestampTable);

                if (tableContractTimeIndex.HasValue)
                {
                    do
                    {
                        EquipSettingsInfo equipSettings;
                        TableContractTimeInfo newTableContractTime;
                        ArchiveTimeStamp newTimestampTable;
                        DateTime newTimestampTableTimeEnd;

                        loop = false;
                        // The same two-step check as in MakePresent: a settings entry is adopted
                        // only if it starts before the period end, both before and after switching
                        // to it.
                        if (context.EquipSettingsList[tableContractTimeIndex.Value].TimeStart < timestampTableTimeEnd || tableContractTimeIndex.Value == 0)
                        {
                            equipSettings = context.EquipSettingsList[tableContractTimeIndex.Value];
                            newTableContractTime = context.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettings, currentTableBag);
                            newTimestampTable = newTableContractTime.ContractEndToContractStart(timestampArchive);
                            newTimestampTableTimeEnd = newTableContractTime.ContractStartToContractEndTime(newTimestampTable);
                            if (context.EquipSettingsList[tableContractTimeIndex.Value].TimeStart < newTimestampTableTimeEnd || tableContractTimeIndex.Value == 0)
                            {
                                tableContractTime = newTableContractTime;
                                timestampTable = newTimestampTable;
                                timestampTableTimeEnd = newTimestampTableTimeEnd;
                                // Index handling is the same as in MakePresent: the index advances
                                // after adoption, and after the last entry it becomes null, so
                                // later rows keep that entry.
                                if (tableContractTimeIndex < context.EquipSettingsList.Count - 1)
                                {
                                    tableContractTimeIndex++;
                                }
                                else
                                {
                                    tableContractTimeIndex = null;
                                }
                                if (tableContractTimeIndex.HasValue)
                                {
                                    loop = true;
                                }
                            }
                        }
                    }
                    while (loop);
                }

                rowSource = null;
                if (context.RowsSource != null)
                {
                    // RowsSource must be sorted ascending. Example: source rows at 10 and 12.
                    // Timestamp 11 stops at 12 without consuming it, and timestamp 12 then takes
                    // that row.
                    for (; rowSourceIndex < context.RowsSource.Count; rowSourceIndex++)
                    {
                        if (context.RowsSource[rowSourceIndex].Key.TimeStamp == timestampArchiveInt)
                        {
                            rowSource = context.RowsSource[rowSourceIndex];
                            rowSourceIndex++;
                            break;
                        }
                        else if (context.RowsSource[rowSourceIndex].Key.TimeStamp > timestampArchiveInt)
                        {
                            break;
                        }
                    }
                }

                rowScheme = null;
                if (context.RowsScheme != null)
                {
                    // The same forward scan runs over RowsScheme. A matching stored scheme row is
                    // reused and overwritten; otherwise a new row is created below.
                    for (; rowSchemeIndex < context.RowsScheme.Count; rowSchemeIndex++)
                    {
                        if (context.RowsScheme[rowSchemeIndex].Key.TimeStamp == timestampArchiveInt)
                        {
                            rowScheme = context.RowsScheme[rowSchemeIndex];
                            rowSchemeIndex++;
                            break;
                        }
                        else if (context.RowsScheme[rowSchemeIndex].Key.TimeStamp > timestampArchiveInt)
                        {
                            break;
                        }
                    }
                }

                // Values are cleared for every row, so that nothing carries over from the previous
                // timestamp into a row with no source data.
                foreach (MsPresentField msPresentField in mpFieldsNoEvents)
                {
                    msPresentField.Value = null;
                }

                if (rowScheme == null)
                {
                    // A new row gets only its key here. Time, source data and field values are
                    // filled in the steps that follow.
                    rowScheme = (DbArchiveMeasureScheme)xpoClassScheme.CreateNewObject(session.SessionSpData);
                    rowScheme.Key.MeasureSchemeId = context.MeasureScheme.Id;
                    rowScheme.Key.TimeStamp = timestampArchiveInt;
                }

                // The handlers write into PresentObject, so it must point at this row before
                // Calculate is called.
                mpValueObjectContext.PresentObject = rowScheme;
                // Time is the end of the contract period that contains this archive timestamp.
                rowScheme.Time = tableContractTime.ContractStartToContractEndTime(timestampTable);

                {
                    TimeSpan rowTimeSpan;
                    // The period length follows the same rules as in MakePresent. Example: a
                    // one-day span gives 86,400 seconds, and a span of 30 minutes gives 1,800.
                    if (context.ArchiveTimeSpan.Years > 0 || context.ArchiveTimeSpan.Months > 0)
                    {
                        DateTime rowTimeStart;
                        rowTimeStart = tableContractTime.ContractStartToContractStartTime(timestampTable);
                        rowTimeSpan = tableContractTime.ContractStartToContractStartTime(timestampTable + 1) - rowTimeStart;
                    }
                    else if (context.ArchiveTimeSpan.Days > 0)
                    {
                        rowTimeSpan = TimeSpan.FromDays(context.ArchiveTimeSpan.Days);
                    }
                    else
                    {
                        rowTimeSpan = TimeSpan.FromHours(context.ArchiveTimeSpan.Hours) + TimeSpan.FromMinutes(context.ArchiveTimeSpan.Minutes) + TimeSpan.FromSeconds(context.ArchiveTimeSpan.Seconds);
                    }
                    mpFieldPeriod.Value = rowTimeSpan.TotalSeconds;
                }

                // Without a source row, the row is flagged NoSourceData and its parameter values
                // stay null, so only the period and whatever the handlers set get filled.
                if (rowSource == null)
                {
                    rowScheme.SourceTime = tableContractTime.ContractStartToArchiveTime(timestampTable);
                    rowScheme.SourceRowVersion = null;
                    rowScheme.Property = (int)DbBaseArchivePropertyEnum.NoSourceData;
                }
                else
                {
                    // SourceTime is copied by member name, so the boxed value passes between the
                    // two classes unchanged.
                    rowScheme.SetMemberValue(DbArchiveMeasureScheme.StoreFields.SourceTime, rowSource.GetMemberValue(DbBaseArchivePresent.StoreFields.SourceTime));
                    rowScheme.SourceRowVersion = (int?)rowSource.GetMemberValue(DbBaseArchivePresent.StoreFields.SourceRowVersion);
                    rowScheme.Property = rowSource.Property;
                    foreach (MsPresentField msPresentField in mpFieldsNoEvents)
                    {
                        if (msPresentField.SourceMember != null)
                        {
                            msPresentField.Value = VspDataHelper.GetValue(rowSource, msPresentField.SourceMember);
                        }
                    }
                }
                // The handlers run after the source values are read and may change any Value.
                // Every non-event field is then written, nulls included, so a reused stored row
                // keeps no stale parameter values.
                mpFieldHandlerContext.Calculate(mpValueObjectContext);
                foreach (MsPresentField msPresentField in mpFieldsNoEvents)
                {
                    msPresentField.PresentMember.SetValue(mpValueObjectContext.PresentObject, msPresentField.Value);
                }

                // The first row is computed only to seed the handlers and is then discarded by
                // Reload.
                if (firstRow && context.SkipFirstRow)
                {
                    firstRow = false;
                    rowScheme.Reload();
                    timestampArchive++;
                    // The jump only moves forward; a jump target at or before the next timestamp
                    // is ignored.
                    if (context.JumpAfterFirstRow.HasValue && context.JumpAfterFirstRow.Value > timestampArchive)
                    {
                        timestampArchive = context.JumpAfterFirstRow.Value;
                    }
                }
                else
                {
                    rowsSchemeResult.Add(rowScheme);
                    timestampArchive++;
                }
            }

            // The result list is stored even when it is empty, but analysis runs only when at
            // least one row was built.
            context.RowsSchemeResult = rowsSchemeResult;
            if (rowsSchemeResult.Count > 0)
            {
                // The poll data type comes from the archive type and is used below to decide
                // whether seasons are re-analysed.
                pollDataType = PollDataCommonHelper.GetPollDataType(context.ArchiveType);
                analysisContext = new MeasureSchemeAnalysisContext(context.MeasureScheme)
                {
                    DataSession = session,
                    SchemeInfo = context.SchemeInfo,
                    XPClassInfo = xpoClassScheme,
                    TableInfo = context.TableInfo,
                    TableSpan = context.ArchiveTimeSpan,
                    MSParams = context.MsParams,
                    PollDataType = pollDataType,
                    XpoClassSource = context.XpoClassSource,
                    RowsSource = context.RowsSource,
                    ActiveSeasons = context.ActiveSeasons,
                };
                foreach (DbArchiveMeasureScheme rowScheme in rowsSchemeResult)
                {
                    // Each row context gets its timestamp in the context span and a start time one
                    // span before Time plus a second, as in MakeViewScheme.
                    timestampTable = new ArchiveTimeStamp(context.ArchiveTimeSpan, rowScheme.Key.TimeStamp);
                    DateTime rowTimeStart = ArchiveTimeStamp.Move(context.ArchiveTimeSpan, rowScheme.Time, -1).AddSeconds(1);
                    analysisContext.ListRowContext.Add(new MeasureSchemeAnalysisContext.RowContext(timestampTable, rowTimeStart, rowScheme));
                }
                // Scheme rows before the first new row are passed on as previous context for the
                // analysis.
                if (context.RowsScheme != null)
                {
                    foreach (DbArchiveMeasureScheme rowScheme in context.RowsScheme)
                    {
                        timestampTable = new ArchiveTimeStamp(context.ArchiveTimeSpan, rowScheme.Key.TimeStamp);
                        // The scan stops at the first stored row at or after the first new row,
                        // which relies on RowsScheme being in ascending order.
                        if (timestampTable >= analysisContext.ListRowContext[0].TimeStamp)
                        {
                            break;
                        }
                        DateTime rowTimeStart = ArchiveTimeStamp.Move(context.ArchiveTimeSpan, rowScheme.Time, -1).AddSeconds(1);
                        analysisContext.ListRowContextPrevious.Add(new MeasureSchemeAnalysisContext.RowContext(timestampTable, rowTimeStart, rowScheme));
                    }
                }
                if (context.ActiveSeasons != null)
                {
                    // Seasons are re-analysed automatically only with an active subscription and
                    // when the poll type matches.
                    if (context.IsActiveSubscription && context.SeasonAutoSet.PollDataType.HasFlag(pollDataType))
                    {
                        analysisContext.AnalyseSeasons(context.SeasonAutoSet, null);
                    }
                    // FillSeasons runs whenever active seasons are given, whether or not the
                    // automatic re-analysis above ran.
                    analysisContext.FillSeasons();
                }
                // Equipment events are analysed in every case. The last argument allows them to
                // become scheme events only with an active subscription and the option enabled.
                analysisContext.AnalyseEquipEvents(context.TableInfo.EquipTypeInfo, context.UsedEquipEventGroups, context.SchemeEventData, context.IsActiveSubscription && context.AnalysisProperties.EnableEquipToSchemeEvents);
                // Each enabled setting is run; the temperature graph group uses its own analysis.
                if (context.IsActiveSubscription && context.AnalysisProperties.EnableSchemeAnalysis)
                {
                    foreach (AnalysisSettingTuple analysisSettingTuple in context.AnalysisSettingTuples)
                    {
                        if (analysisSettingTuple.Enable)
                        {
                            if (analysisSettingTuple.SchemeEvent.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.OutOfTemperatureGraph)
                            {
                                analysisContext.AnalyseTemperatureGraph(analysisSettingTuple, context.TemperatureGraph,
                                    context.TemperatureOutside, context.TemperatureGraphAnalysisProperties, null);
                            }
                            else
                            {
                                analysisContext.Analyse(analysisSettingTuple, null);
                            }
                        }
                    }
                }
                // The subscription flag is passed to Save. Message data is copied only when there
                // is some, so otherwise the context keeps its earlier ListUpdateMessageData.
                analysisContext.Save(context.IsActiveSubscription);
                if (analysisContext.UpdateMessageDatas.Count > 0)
                {
                    context.ListUpdateMessageData = analysisContext.UpdateMessageDatas;
                }
            }

            // The method returns Ok in every case; failures surface as exceptions.
            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Builds present rows from natural archive rows. Each timestamp is mapped into its
        /// contract period, deltas and totals are integrated, settings and unit conversions are
        /// applied, and new or reused present objects are returned in timestamp order.
        /// </summary>
        public static List<DbBaseArchivePresent> MakePresent(VspDataSessionBase session, DbEquip dbEquip, TableInfoBag tableInfoBag, List<DbBaseArchive> rowsNatural, List<DbBaseArchivePresent> rowsPresent, List<EquipSettingsInfo> equipSettingsList, bool skipFirstRow, ArchiveTimeStamp? jumpAfterFirstNaturalRow)
        {
            bool notMakeDeltaAfterNull;
            XPClassInfo xpoClassNatural;
            XPClassInfo xpoClassPresent;
            Dictionary<string, PresentField> presentFields;
            List<PresentIntegrator> ftIntegrators;
            MakePresentRowEventArgs rowContext;
            bool loop;
            int? tableContractTimeIndex;
            ArchiveTimeStamp timestampNaturalStart;
            ArchiveTimeStamp timestampNaturalEnd;
            ArchiveTimeStamp timestamp;
            List<DbBaseArchivePresent> result;
            bool firstRow;
            int rowNaturalIndex;
            int rowTargetIndex;

            // This read decides whether a gap in source data breaks the MakeDelta chains, both for
            // missing rows and for null readings.
            notMakeDeltaAfterNull = CommonProperties.GetNotMakeDeltaAfterNull(session.SessionSpDef);
            xpoClassNatural = tableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Natural);
            xpoClassPresent = tableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);

            presentFields = new Dictionary<string, PresentField>();
            // SkipWhile drops only leading fields named "Time". A Time field anywhere later in the
            // list is still processed.
            foreach (TableFieldInfo field in tableInfoBag.TableInfo.Fields.SkipWhile(c => c.Name == "Time"))
            {
                PresentField presentField;
                presentField = new PresentField();
                presentField.Field = field;
                // FindMember may give null. A field with no natural member gets a null Value, and
                // a field with no present member is never written.
                presentField.MemberNatural = xpoClassNatural.FindMember(field.Name);
                presentField.MemberPresent = xpoClassPresent.FindMember(field.Name);
                // A field with a Various unit and no conversion has no usable static settings. It
                // gets null here and is only converted once equipment settings supply them.
                if (field.Settings?.MeasureUnit?.Type != MeasureUnitTypeEnum.Various || (field.Settings?.Convert != null && field.Settings.Convert != ConvertInfo.None))
                {
                    presentField.Settings = field.Settings;
                }
                else
                {
                    presentField.Settings = null;
                }
                // Field names must be unique, since Add throws on a duplicate key.
                presentFields.Add(presentField.Field.Name, presentField);
            }

            ftIntegrators = new List<PresentIntegrator>();
            foreach (TableIntegrator tableIntegrator in tableInfoBag.TableInfo.Integrators)
            {
                PresentIntegrator integrator;
                integrator = new PresentIntegrator();
                integrator.Integrator = tableIntegrator;
                integrator.MaxValue = tableIntegrator.MaxValue;
                // Both integrator fields must be in presentFields. A field dropped by the
                // leading-Time skip would make the indexer throw.
                integrator.TotalField = presentFields[tableIntegrator.TotalField.Name];
                integrator.DeltaField = presentFields[tableIntegrator.DeltaField.Name];
                ftIntegrators.Add(integrator);
            }

            // rowContext is the single object handed to the equipment-type hooks. It shares the
            // field dictionary and integrators, so hooks can read and change Values and Settings.
            rowContext = new MakePresentRowEventArgs(tableInfoBag.TableInfo, presentFields, ftIntegrators);
            // With an empty settings list, the default settings apply to all rows. The
            // settings-changed hook never runs, and the static settings chosen above stay in
            // force.
            if (equipSettingsList.Count > 0)
            {
                tableContractTimeIndex = 0;
                rowContext.EquipSettings = equipSettingsList[tableContractTimeIndex.Value];
                rowContext.TableContractTimeInfo = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(rowContext.EquipSettings, tableInfoBag);
            }
            else
            {
                tableContractTimeIndex = null;
                rowContext.EquipSettings = new EquipSettingsInfo();
                rowContext.TableContractTimeInfo = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(rowContext.EquipSettings, tableInfoBag);
            }

            // rowsNatural must be non-empty and sorted. The first and last rows bound the range,
            // and every timestamp between them gets a present row even where natural data is
            // missing.
            timestampNaturalStart = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsNatural[0].Key.TimeStamp);
            timestampNaturalEnd = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsNatural[rowsNatural.Count - 1].Key.TimeStamp);
            result = new List<DbBaseArchivePresent>();
            firstRow = true;
            rowNaturalIndex = 0;
            rowTargetIndex = 0;
            timestamp = timestampNaturalStart;
            // Both ends are included; timestamp steps one archive span at a time, apart from the
            // optional jump after the first row.
            while (timestamp <= timestampNaturalEnd)
            {
                ArchiveTimeStamp timestampStart;
                ArchiveTimeStamp timestampEnd;
                DateTime timestampEndTime;
                int timestampInt;
                int timestampEndInt;
                DbBaseArchive rowNatural;
                DbBaseArchivePresent rowTarget;

                // The natural timestamp is mapped to the start and end of its contract period. The
                // end becomes the present row key, and the start drives Time and the row span.
                timestampStart = rowContext.TableContractTimeInfo.ArchiveToContractStart(timestamp);
                timestampEnd = rowContext.TableContractTimeInfo.ArchiveToContractEnd(timestamp);
                timestampEndTime = rowContext.TableContractTimeInfo.ContractStartToContractEndTime(timestampStart);
                timestampInt = timestamp.ToInt();
                timestampEndInt = timestampEnd.ToInt();

                // This advances through equipSettingsList, which is expected to be ordered by
                // TimeStart, to the last settings entry that starts before this period ends. Entry
                // 0 is always taken, so settings before the first start still apply.
                if (tableContractTimeIndex.HasValue)
                {
                    do
                    {
                        loop = false;
                        if (equipSettingsList[tableContractTimeIndex.Value].TimeStart < timestampEndTime || tableContractTimeIndex.Value == 0)
                        {
                            EquipSettingsInfo equipSettingsNew;
                            TableContractTimeInfo tableContractTimeNew;
                            ArchiveTimeStamp timestampStartNew;
                            DateTime timestampEndTimeNew;
                            equipSettingsNew = equipSettingsList[tableContractTimeIndex.Value];
                            tableContractTimeNew = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettingsNew, tableInfoBag);
                            timestampStartNew = tableContractTimeNew.ArchiveToContractStart(timestamp);
                            timestampEndTimeNew = tableContractTimeNew.ContractStartToContractEndTime(timestampStartNew);
                            // The check is repeated with the candidate settings' own period end,
                            // because switching settings can move the period boundary. An entry is
                            // adopted only if it still starts inside the period it would produce.
                            if (equipSettingsList[tableContractTimeIndex.Value].TimeStart < timestampEndTimeNew || tableContractTimeIndex.Value == 0)
                            {
                                rowContext.EquipSettings = equipSettingsNew;
                                rowContext.TableContractTimeInfo = tableContractTimeNew;
                                timestampStart = timestampStartNew;
                                timestampEnd = rowContext.TableContractTimeInfo.ArchiveToContractEnd(timestamp);
                                timestampEndTime = timestampEndTimeNew;
                                timestampEndInt = timestampEnd.ToInt();
                                // Example with entries starting Jan 1 and Mar 1 and a period
                                // ending Feb 28: entry 0 is adopted and the index moves to 1. Mar
                                // 1 fails the check, so the walk stops until a later period ends
                                // after Mar 1.
                                if (tableContractTimeIndex < equipSettingsList.Count - 1)
                                {
                                    tableContractTimeIndex++;
                                }
                                else
                                {
                                    tableContractTimeIndex = null;
                                }
                                // Settings are cleared so that the change handler can assign
                                // per-field settings. Fields it leaves null fall back to static
                                // settings, or to equipment-specific settings when the unit is
                                // Various with no Convert.
                                foreach (PresentField presentField in presentFields.Values)
                                {
                                    presentField.Settings = null;
                                }
                                // The hook runs after Settings are cleared, so any Settings it
                                // assigns take precedence over the fallbacks applied next.
                                tableInfoBag.TableInfo.EquipTypeInfo.OnMakePresentEquipSettingsChanged(rowContext);
                                foreach (PresentField presentField in presentFields.Values)
                                {
                                    if (presentField.Settings == null)
                                    {
                                        if (presentField.Field.Settings?.MeasureUnit?.Type != MeasureUnitTypeEnum.Various || (presentField.Field.Settings?.Convert != null && presentField.Field.Settings.Convert != ConvertInfo.None))
                                        {
                                            presentField.Settings = presentField.Field.Settings;
                                        }
                                        else
                                        {
                                            presentField.Settings = tableInfoBag.TableInfo.EquipTypeInfo.GetTableFieldSettings(presentField.Field, rowContext.EquipSettings);
                                        }
                                    }
                                }
                                if (tableContractTimeIndex.HasValue)
                                {
                                    loop = true;
                                }
                            }
                        }
                    }
                    while (loop);
                }

                // Hooks can read the contract start of the current period through this property.
                rowContext.TimeStampPresentStart = timestampStart;

                rowNatural = null;
                // Both the natural and present lists must be sorted ascending by timestamp. The
                // indexes only move forward, so each row is visited once across the whole loop.
                for (; rowNaturalIndex < rowsNatural.Count; rowNaturalIndex++)
                {
                    if (rowsNatural[rowNaturalIndex].Key.TimeStamp == timestampInt)
                    {
                        rowNatural = rowsNatural[rowNaturalIndex];
                        rowNaturalIndex++;
                        break;
                    }
                    else if (rowsNatural[rowNaturalIndex].Key.TimeStamp > timestampInt)
                    {
                        break;
                    }
                }

                rowTarget = null;
                // rowsPresent must be sorted ascending by key, and this scan moves forward only,
                // like the natural-row scan.
                for (; rowTargetIndex < rowsPresent.Count; rowTargetIndex++)
                {
                    // Present rows are keyed by the contract-period end timestamp, not by the
                    // natural timestamp, so the lookup uses timestampEndInt.
                    if (rowsPresent[rowTargetIndex].Key.TimeStamp == timestampEndInt)
                    {
                        rowTarget = rowsPresent[rowTargetIndex];
                        rowTargetIndex++;
                        break;
                    }
                    else if (rowsPresent[rowTargetIndex].Key.TimeStamp > timestampEndInt)
                    {
                        break;
                    }
                }

                // Several archive timestamps can fold into one contract period with the same end
                // timestamp. The row built for the previous timestamp is then replaced, not
                // duplicated: a new object is discarded by Reload, and a stored one is reused as
                // the target.
                if (rowTarget == null && result.Count > 0 && result[result.Count - 1].Key.TimeStamp == timestampEndInt)
                {
                    // IsNewObject separates a row created in this call from one loaded from
                    // storage. Only a created row is discarded.
                    if (session.SessionSpData.IsNewObject(result[result.Count - 1]))
                    {
                        result[result.Count - 1].Reload();
                    }
                    else
                    {
                        rowTarget = result[result.Count - 1];
                    }
                    // The previous entry is removed because the same period's row is rebuilt and
                    // added again at the end of this iteration.
                    result.RemoveAt(result.Count - 1);
                }

                if (rowTarget == null)
                {
                    rowTarget = (DbBaseArchivePresent)xpoClassPresent.CreateNewObject(session.SessionSpData);
                    rowTarget.Key.EquipId = dbEquip.Id;
                    rowTarget.Key.TimeStamp = timestampEndInt;
                }

                // Time is the last second of the period: the contract time of the next period
                // start minus one second. Example: a day starting at 00:00 gets 23:59:59.
                rowTarget.SetMemberValue(DbBaseArchivePresent.StoreFields.Time, rowContext.TableContractTimeInfo.GetRowContractTime(timestampStart + 1).AddSeconds(-1));

                // No field values are written in this branch, so a reused stored row keeps its
                // stored values and a new row keeps its defaults.
                if (rowNatural == null)
                {
                    rowTarget.SourceTime = rowContext.TableContractTimeInfo.ContractStartToArchiveTime(timestampStart);
                    rowTarget.SourceRowVersion = null;
                    rowTarget.Property = (int)DbBaseArchivePropertyEnum.NoSourceData;
                    // With notMakeDeltaAfterNull set, a missing source row also breaks the
                    // MakeDelta chains, so the first row after the gap gets no delta.
                    if (notMakeDeltaAfterNull)
                    {
                        foreach (PresentIntegrator integrator in ftIntegrators)
                        {
                            if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta)
                            {
                                integrator.TotalValue = null;
                                integrator.DeltaValue = null;
                            }
                        }
                    }
                }
                else
                {
                    DbBaseArchivePropertyEnum property;
                    TimeSpan rowTimeSpan;

                    rowTarget.SourceTime = (DateTime)rowNatural.GetMemberValue(DbBaseArchive.StoreFields.Time);
                    // The cast requires a non-null RowVersion on the natural row.
                    rowTarget.SourceRowVersion = (int)rowNatural.GetMemberValue("RowVersion");

                    property = (DbBaseArchivePropertyEnum)rowNatural.Property;
                    // A row that lacks the NoEquipData flag gets it when every natural field not
                    // marked IsNoEquipDataSkip is null.
                    if (!property.HasFlag(DbBaseArchivePropertyEnum.NoEquipData))
                    {
                        // Fields marked IsNoEquipDataSkip and fields with no natural member are
                        // ignored in the check.
                        if (!presentFields.Any(c => c.Value.MemberNatural != null && !c.Value.Field.IsNoEquipDataSkip && c.Value.MemberNatural.GetValue(rowNatural) != null))
                        {
                            property |= DbBaseArchivePropertyEnum.NoEquipData;
                        }
                    }

                    rowTarget.Property = (int)property;
                    rowContext.RowNatural = rowNatural;
                    rowContext.RowPresent = rowTarget;

                    // Month and year periods vary in length, so the span is measured between
                    // contract start times. Day and shorter spans have a fixed length.
                    if (tableInfoBag.UsedSpan.Years > 0 || tableInfoBag.UsedSpan.Months > 0)
                    {
                        DateTime rowStartTime;
                        rowStartTime = rowContext.TableContractTimeInfo.ContractStartToContractStartTime(timestampStart);
                        rowTimeSpan = rowContext.TableContractTimeInfo.ContractStartToContractStartTime(timestampStart + 1) - rowStartTime;
                    }
                    else if (tableInfoBag.UsedSpan.Days > 0)
                    {
                        rowTimeSpan = TimeSpan.FromDays(tableInfoBag.UsedSpan.Days);
                    }
                    else
                    {
                        rowTimeSpan = TimeSpan.FromHours(tableInfoBag.UsedSpan.Hours) + TimeSpan.FromMinutes(tableInfoBag.UsedSpan.Minutes) + TimeSpan.FromSeconds(tableInfoBag.UsedSpan.Seconds);
                    }
                    // The span goes into the hook context, so the begin and end hooks can scale
                    // values by period length.
                    rowContext.RowTimeSpan = rowTimeSpan;
                    foreach (PresentField presentField in presentFields.Values)
                    {
                        // Every field Value is reset from this natural row, so nothing carries
                        // over from the previous timestamp. Fields without a natural member get
                        // null.
                        presentField.Value = presentField.MemberNatural?.GetValue(rowNatural);
                    }
                    // The begin hook runs before integration and conversion, so it sees raw
                    // readings and can change them.
                    tableInfoBag.TableInfo.EquipTypeInfo.OnMakePresentRowBegin(rowContext);
                    foreach (PresentIntegrator integrator in ftIntegrators)
                    {
                        // Only MakeDelta integrators are computed here. Other integrator types
                        // leave their fields as read from the natural row.
                        if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta)
                        {
                            // A missing reading clears both outputs for this row. The running
                            // total survives across the gap unless notMakeDeltaAfterNull is set,
                            // in which case the next reading starts a new chain.
                            if (integrator.DeltaField.Value == null)
                            {
                                integrator.TotalField.Value = null;
                                integrator.DeltaField.Value = null;
                                if (notMakeDeltaAfterNull)
                                {
                                    integrator.TotalValue = null;
                                    integrator.DeltaValue = null;
                                }
                            }
                            else
                            {
                                // MaxValue has two forms: a double holding the counter limit, or a
                                // TypeCode naming the counter's integer type. Only double and
                                // TypeCode.UInt64 are handled; anything else throws.
                                if (integrator.MaxValue.Value.GetType() == typeof(double))
                                {
                                    if (integrator.TotalValue == null)
                                    {
                                        // With no previous total (first row or after a reset),
                                        // this reading only seeds the running total and the delta
                                        // stays null, so no delta is invented from a missing
                                        // start.
                                        integrator.DeltaValue = null;
                                        integrator.TotalValue = Convert.ToDouble(integrator.DeltaField.Value);
                                    }
                                    else
                                    {
                                        // The delta field holds the raw counter reading here; the
                                        // delta is the difference from the previous reading.
                                        // Example: previous 120, reading 135 gives delta 15 and
                                        // new total 135.
                                        integrator.DeltaValue = Convert.ToDouble(integrator.DeltaField.Value) - Convert.ToDouble(integrator.TotalValue);
                                        integrator.TotalValue = Convert.ToDouble(integrator.DeltaField.Value);
                                        // A negative delta means the counter went backwards:
                                        // either it rolled over past MaxValue or it was reset.
                                        if ((double)integrator.DeltaValue < 0)
                                        {
                                            double maxValue;
                                            maxValue = (double)(integrator.MaxValue.Value);
                                            // Treated as a rollover only when adding MaxValue
                                            // gives a smaller magnitude than the drop itself, and
                                            // MaxValue is a real limit rather than float.MaxValue
                                            // or double.MaxValue. Example: MaxValue 1000, previous
                                            // 990, reading 5 gives delta -985, and 1000 - 985 = 15
                                            // < 985, so the delta becomes 15. A small drop such as
                                            // -3 stays negative.
                                            if ((maxValue + (double)integrator.DeltaValue) < -(double)integrator.DeltaValue && maxValue != float.MaxValue && maxValue != double.MaxValue)
                                            {
                                                integrator.DeltaValue = (double)integrator.DeltaValue + maxValue;
                                            }
                                        }
                                    }
                                }
                                else if (integrator.MaxValue.Value.GetType() == typeof(TypeCode))
                                {
                                    // The UInt64 form keeps the running total as ulong and does no
                                    // MaxValue rollover check.
                                    if ((TypeCode)integrator.MaxValue.Value == TypeCode.UInt64)
                                    {
                                        if (integrator.TotalValue == null)
                                        {
                                            integrator.DeltaValue = null;
                                            integrator.TotalValue = Convert.ToUInt64(integrator.DeltaField.Value);
                                        }
                                        else
                                        {
                                            // Subtraction is done on ulong, so a reading below the
                                            // previous total wraps modulo 2^64 instead of going
                                            // negative, which matches an unsigned counter rolling
                                            // over.
                                            integrator.DeltaValue = Convert.ToUInt64(integrator.DeltaField.Value) - Convert.ToUInt64(integrator.TotalValue);
                                            integrator.TotalValue = Convert.ToUInt64(integrator.DeltaField.Value);
                                        }
                                    }
                                    else
                                    {
                                        throw new NotSupportedException();
                                    }
                                }
                                else
                                {
                                    throw new NotSupportedException();
                                }
                                // The integrator's running values are copied back into the field
                                // values so that the unit conversion and OnMakePresentRowEnd below
                                // see the integrated results.
                                integrator.TotalField.Value = integrator.TotalValue;
                                integrator.DeltaField.Value = integrator.DeltaValue;
                            }
                        }
                    }
                    // Conversion runs after integration, so deltas are computed from raw counter
                    // units. The field's own Convert is applied first, then the unit's base
                    // conversion.
                    foreach (PresentField presentField in presentFields.Values)
                    {
                        // Fields whose Settings are null, such as a Various unit with no equipment
                        // settings, are not converted.
                        if (presentField.Value != null && presentField.Settings != null)
                        {
                            if (presentField.Settings.Convert != null && presentField.Settings.Convert != ConvertInfo.None)
                            {
                                presentField.Value = presentField.Settings.Convert.Convert(Convert.ToDouble(presentField.Value));
                            }
                            if (presentField.Settings.MeasureUnit != null && presentField.Settings.MeasureUnit.BaseConvert != null && presentField.Settings.MeasureUnit.BaseConvert.Type != ConvertTypeEnum.None)
                            {
                                presentField.Value = presentField.Settings.MeasureUnit.BaseConvert.Convert(Convert.ToDouble(presentField.Value));
                            }
                        }
                    }
                    // The end hook sees integrated and converted values, and whatever it leaves in
                    // Value is what gets stored.
                    tableInfoBag.TableInfo.EquipTypeInfo.OnMakePresentRowEnd(rowContext);
                    foreach (PresentField presentField in presentFields.Values)
                    {
                        // A null Value is written explicitly, which clears any earlier value on a
                        // reused stored row.
                        if (presentField.MemberPresent != null)
                        {
                            if (presentField.Value == null)
                            {
                                presentField.MemberPresent.SetValue(rowTarget, null);
                            }
                            else
                            {
                                Type type;
                                TypeCode typeValueCode;
                                TypeCode typeFieldCode;
                                type = Nullable.GetUnderlyingType(presentField.Value.GetType());
                                if (type != null)
                                {
                                    typeValueCode = Type.GetTypeCode(type);
                                }
                                else
                                {
                                    typeValueCode = Type.GetTypeCode(presentField.Value.GetType());
                                }
                                // Nullable member types such as int? are unwrapped, so an int
                                // value bound for an int? column has a matching type code and is
                                // stored as it is.
                                type = Nullable.GetUnderlyingType(presentField.MemberPresent.MemberType);
                                if (type != null)
                                {
                                    typeFieldCode = Type.GetTypeCode(type);
                                }
                                else
                                {
                                    typeFieldCode = Type.GetTypeCode(presentField.MemberPresent.MemberType);
                                }
                                // The value is changed to the storage member's type only when the
                                // type codes differ. For example, a double delta stored into a
                                // float column goes through Convert.ChangeType; a matching type is
                                // stored as is.
                                presentField.MemberPresent.SetValue(rowTarget, typeValueCode == typeFieldCode ? presentField.Value : Convert.ChangeType(presentField.Value, typeFieldCode));
                            }
                        }
                    }
                }

                // The first row is used only to seed the integrators' running totals. Reload drops
                // the changes made to it, and it is left out of the result. The loop may then jump
                // ahead to jumpAfterFirstNaturalRow.
                if (firstRow && skipFirstRow)
                {
                    firstRow = false;
                    rowTarget.Reload();
                    timestamp++;
                    if (jumpAfterFirstNaturalRow.HasValue && jumpAfterFirstNaturalRow.Value > timestamp)
                    {
                        timestamp = jumpAfterFirstNaturalRow.Value;
                    }
                }
                else
                {
                    // Rows are appended as the timestamp increases, so the result is in ascending
                    // key order.
                    result.Add(rowTarget);
                    timestamp++;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads stored present rows for an equipment and an inclusive timestamp range. When fields
        /// is given, only key columns and the named stored fields are selected into fresh objects;
        /// columns that come back null are left unset.
        /// </summary>
        private static LoadPresentResult LoadPresent(Session sessionSpData, DbEquip dbEquip, TableInfo tableInfo, ArchiveTimeStampInterval timeStampInterval, HashSet<string> fields)
        {
            List<DbBaseArchivePresent> rowsPresent;
            {
                XPClassInfo xpoClassTable;
                CriteriaOperator c;
                SortingCollection s;
                // The range is inclusive at both ends and is compared on the integer TimeStamp of
                // the present table.
                c = CriteriaOperator.And(new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(dbEquip.Id), BinaryOperatorType.Equal), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                s = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                xpoClassTable = tableInfo.GetXPClassInfo(sessionSpData, ArchiveTableTypeEnum.Present);
                if (fields != null)
                {
                    CriteriaOperatorCollection properties;
                    Dictionary<XPMemberInfo, int> bagNaturalFieldIndexes;
                    DbBaseArchivePresent bagPresent;
                    properties = new CriteriaOperatorCollection();
                    // Only three fixed columns are selected here, at positions 0 to 2, and they
                    // are read back by those indexes below.
                    properties.Add(DbBaseArchive.Fields.TimeStamp);
                    properties.Add(DbBaseArchive.Fields.Property);
                    properties.Add(DbBaseArchive.Fields.RowVersion);
                    bagNaturalFieldIndexes = new Dictionary<XPMemberInfo, int>();
                    TableFieldInfo field;
                    for (int k = 0; k < tableInfo.Fields.Count; k++)
                    {
                        field = tableInfo.Fields[k];
                        // A field is selected only when it is requested, has present-storage
                        // information and is stored. Other requested names are ignored.
                        if (field.StorePresent != null && fields.Contains(field.Name) && field.StorePresent.IsStored)
                        {
                            bagNaturalFieldIndexes.Add(xpoClassTable.GetMember(field.Name), properties.Count);
                            properties.Add(new OperandProperty(field.Name));
                        }
                    }
                    List<object[]> rows = sessionSpData.SelectData(xpoClassTable, properties, c, null, null, false, 0, 0, s);
                    rowsPresent = new List<DbBaseArchivePresent>();
                    foreach (object[] row in rows)
                    {
                        bagPresent = (DbBaseArchivePresent)xpoClassTable.CreateNewObject(sessionSpData);
                        // EquipId is not selected; it is taken from the argument, which the
                        // criteria guarantee matches.
                        bagPresent.Key.EquipId = dbEquip.Id;
                        bagPresent.Key.TimeStamp = (int)row[0];
                        bagPresent.Property = (int)row[1];
                        bagPresent.SetMemberValue(DbBaseArchive.StoreFields.RowVersion, row[2]);
                        foreach (KeyValuePair<XPMemberInfo, int> objEntry in bagNaturalFieldIndexes)
                        {
                            if (row[objEntry.Value] != null)
                            {
                                objEntry.Key.SetValue(bagPresent, row[objEntry.Value]);
                            }
                        }
                        rowsPresent.Add(bagPresent);
                    }
                }
                else
                {
                    // Without a field filter, full objects are loaded with the same criteria and
                    // ascending sort, with no limit on the row count.
                    rowsPresent = sessionSpData.GetObjects(xpoClassTable, c, s, 0, false, true).Cast<DbBaseArchivePresent>().ToList();
                }
            }
            return new LoadPresentResult(rowsPresent);
        }

        /// <summary>
        /// Prepares present rows for display. It adds a row for the preceding period, rebuilds
        /// totals from equipment assignment start counters and from total tables, converts units
        /// for view and decodes event words. rowsPresent must be non-empty and sorted.
        /// </summary>
        public static EqMakeViewResult MakeView(VspDataSessionBase session, DbEquip dbEquip, TableInfoBag tableInfoBag, ArchiveTimeStampInterval timeStampInterval, List<DbBaseArchivePresent> rowsPresent, List<EquipSettingsInfo> equipSettingsList, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnitsForView, bool allowMakeTotal = true, HashSet<string> requiredFields = null)
        {
            try
            {
                EqMakeViewResult result;
                ArchiveTimeStamp timestampPresentStart;
                ArchiveTimeStamp timestampPresentEnd;
                XPClassInfo xpoClassTable;
                Dictionary<string, PresentField> presentFields;
                MeasureUnitInfo measureUnitForView;
                List<PresentEventPair> eventPairs;
                List<PresentIntegrator> ftIntegrators;
                int timeStampStart;
                int timeStampPrev;
                DbBaseArchivePresent rowBefore;
                bool rowBeforeCreated;
                PresentIntegrator[] usedIntegrators;

                result = new EqMakeViewResult();
                timestampPresentStart = timeStampInterval.TimeStart;
                // The view end comes from the last row, so rowsPresent must be non-empty. The
                // first row is also read below.
                timestampPresentEnd = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsPresent[rowsPresent.Count - 1].Key.TimeStamp);
                xpoClassTable = tableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);

                presentFields = new Dictionary<string, PresentField>();
                // Only fields with present storage take part. Their Settings hold just the base
                // unit of the field's unit group, because stored present values are already in
                // base units.
                foreach (TableFieldInfo field in tableInfoBag.TableInfo.Fields)
                {
                    if (field.StorePresent != null)
                    {
                        PresentField presentField;
                        MeasureUnitGroupInfo measureUnitGroup;
                        presentField = new PresentField();
                        presentField.Field = field;
                        presentField.MemberPresent = xpoClassTable.FindMember(field.Name);
                        measureUnitGroup = field.Settings?.MeasureUnitGroup;
                        // A view unit is kept only when the map has one for the group and it
                        // differs from the base unit, so same-unit fields are never converted.
                        if (measureUnitGroup != null && measureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)
                        {
                            presentField.Settings = new TableFieldSettings(measureUnitGroup.BaseMeasureUnit);
                            if (measureUnitsForView != null && measureUnitsForView.TryGetValue(measureUnitGroup.Type, out measureUnitForView) && presentField.Settings.MeasureUnit != measureUnitForView)
                            {
                                presentField.MeasureUnitForView = measureUnitForView;
                            }
                        }
                        presentFields.Add(field.Name, presentField);
                    }
                }

                eventPairs = new List<PresentEventPair>();
                foreach (TableEventPair eventPair in tableInfoBag.TableInfo.EventPairs)
                {
                    // An event pair is decoded only when its data field has an event group and
                    // both the data and text fields are stored in the present table.
                    if (eventPair.DataField.MeasureParam != null && eventPair.DataField.MeasureParam.EventGroup != null && eventPair.DataField.StorePresent != null && eventPair.TextField.StorePresent != null)
                    {
                        PresentEventPair presentEventPair;
                        presentEventPair = new PresentEventPair();
                        presentEventPair.EventPair = eventPair;
                        presentEventPair.DataField = presentFields[eventPair.DataField.Name];
                        presentEventPair.TextField = presentFields[eventPair.TextField.Name];
                        eventPairs.Add(presentEventPair);
                    }
                }

                ftIntegrators = new List<PresentIntegrator>();
                foreach (TableIntegrator tableIntegrator in tableInfoBag.TableInfo.Integrators)
                {
                    // Only MakeDelta and MakeTotal integrators whose two fields are both stored
                    // take part in rebuilding totals.
                    if (tableIntegrator.Type == TableIntegratorTypeEnum.MakeDelta || tableIntegrator.Type == TableIntegratorTypeEnum.MakeTotal)
                    {
                        if (tableIntegrator.DeltaField.StorePresent != null && tableIntegrator.TotalField.StorePresent != null)
                        {
                            PresentIntegrator integrator;
                            integrator = new PresentIntegrator();
                            integrator.Integrator = tableIntegrator;
                            integrator.MaxValue = tableIntegrator.MaxValue;
                            integrator.TotalField = presentFields[tableIntegrator.TotalField.Name];
                            integrator.DeltaField = presentFields[tableIntegrator.DeltaField.Name];
                            if (tableIntegrator.Type == TableIntegratorTypeEnum.MakeTotal)
                            {
                                TableIntegratorBag totalBag;
                                // A MakeTotal integrator is linked to a total integrator, possibly
                                // in another table. The total member is resolved in that table's
                                // present class for the same-table fill below.
                                if ((totalBag = tableInfoBag.TableInfo.EquipTypeInfo.FindTotalIntegrator(tableInfoBag.TableInfo, tableIntegrator)) != null)
                                {
                                    XPClassInfo xpClass;
                                    integrator.TotalIntegrator = totalBag;
                                    xpClass = integrator.TotalIntegrator.Table.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);
                                    integrator.TotalIntegrator.TotalMember = xpClass.FindMember(integrator.TotalIntegrator.TableIntegrator.TotalField.Name);
                                }
                            }
                            ftIntegrators.Add(integrator);
                        }
                    }
                }
                timeStampStart = timestampPresentStart.ToInt();
                // Stepping back from the minimum timestamp can throw; the start itself is then
                // used as the previous timestamp.
                try
                {
                    timeStampPrev = (timestampPresentStart - 1).ToInt();
                }
                catch
                {
                    timeStampPrev = timestampPresentStart.ToInt();
                }

                rowBefore = null;
                rowBeforeCreated = false;
                // The row for the previous period is added so that deltas and totals at the first
                // shown row have a base. It is returned as RowStart and not included in Rows.
                if (timestampPresentStart.Time > ArchiveTimeStamp.MinTimeValue)
                {
                    // The first row is reused when its key is the previous step. Otherwise a new
                    // row is inserted at the front, and rowBeforeCreated records this so that only
                    // a created row receives a delta copied from loaded data.
                    if (rowsPresent[0].Key.TimeStamp == timeStampPrev)
                    {
                        rowBefore = rowsPresent[0];
                    }
                    else
                    {
                        rowBefore = (DbBaseArchivePresent)xpoClassTable.CreateNewObject(session.SessionSpData);
                        rowBefore.Key.EquipId = dbEquip.Id;
                        rowBefore.Key.TimeStamp = timeStampPrev;
                        rowBefore.SetMemberValue(DbBaseArchive.StoreFields.Time, (timestampPresentStart - 1).Time);
                        rowsPresent.Insert(0, rowBefore);
                        rowBeforeCreated = true;
                    }
                }

                // With requiredFields given, an integrator is kept if its total is required, or if
                // it is MakeDelta and its delta is required.
                usedIntegrators = ftIntegrators.Where(c =>
                {
                    if (requiredFields != null)
                    {
                        if (c.Integrator.TotalField == null || !requiredFields.Contains(c.Integrator.TotalField.Name))
                        {
                            return c.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && c.Integrator.DeltaField != null && requiredFields.Contains(c.Integrator.DeltaField.Name);
                        }
                    }
                    return true;
                }).ToArray();

                // With allowMakeTotal false, or no integrator in use, totals are not rebuilt and
                // rows are only converted and decoded.
                if (allowMakeTotal && usedIntegrators.Length != 0)
                {
                    PresentIntegrator[] deltaIntegrators;
                    List<DbEquipAssign> dbEquipAssigns;
                    Dictionary<TableInfo, List<PresentIntegrator>> totalIntegratorsByTable;
                    List<PresentIntegrator> tableIntegrators;

                    // The MakeTotal integrators are the ones whose totals are rebuilt from deltas.
                    deltaIntegrators = usedIntegrators.Where(c => c.Integrator.Type == TableIntegratorTypeEnum.MakeTotal).ToArray();
                    // The assignments are sorted by TimeStart in memory after loading, because the
                    // forward walk below consumes them in that order.
                    dbEquipAssigns = session.SessionSpDef.Query<DbEquipAssign>().Where(c => c.EquipId.Id == dbEquip.Id).ToList().OrderBy(c => c.TimeStart).ToList();
                    // Totals are rebuilt only when some equipment assignment starts on or before
                    // the last row.
                    if (dbEquipAssigns.Any(c => c.TimeStart <= new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsPresent[rowsPresent.Count - 1].Key.TimeStamp).Time))
                    {
                        List<PresentIntegrator> integratorsToCalc;
                        bool equipAssignLoop;
                        int? equipAssignIndex;
                        bool equipSettingsLoop;
                        int? tableContractTimeIndex;
                        EquipSettingsInfo equipSettings;
                        TableContractTimeInfo tableContractTime;

                        integratorsToCalc = new List<PresentIntegrator>();
                        // The walk starts at the first assignment. The list is non-empty, since
                        // the Any check above passed.
                        equipAssignIndex = 0;
                        if (equipSettingsList.Count > 0)
                        {
                            tableContractTimeIndex = 0;
                            equipSettings = equipSettingsList[tableContractTimeIndex.Value];
                            tableContractTime = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettings, tableInfoBag);
                        }
                        else
                        {
                            tableContractTimeIndex = null;
                            equipSettings = new EquipSettingsInfo();
                            tableContractTime = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettings, tableInfoBag);
                        }

                        for (int rowIndex = 0; rowIndex < rowsPresent.Count; rowIndex++)
                        {
                            ArchiveTimeStamp timestamp;
                            ArchiveTimeStamp timestampStart;
                            DateTime timestampStartTime;
                            DateTime timestampEndTime;
                            timestamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsPresent[rowIndex].Key.TimeStamp);
                            // Stored present rows are keyed by contract-period end, so each key is
                            // mapped back to its contract start, and from there to its start and
                            // end times.
                            timestampStart = tableContractTime.ContractEndToContractStart(timestamp);
                            timestampStartTime = tableContractTime.ContractStartToContractStartTime(timestampStart);
                            timestampEndTime = tableContractTime.ContractStartToContractEndTime(timestampStart);

                            if (tableContractTimeIndex.HasValue)
                            {
                                do
                                {
                                    equipSettingsLoop = false;
                                    // Unlike MakePresent, an entry is adopted after a single check
                                    // against the current period end. The period is then
                                    // recomputed with the adopted entry's contract times.
                                    if (equipSettingsList[tableContractTimeIndex.Value].TimeStart < timestampEndTime || tableContractTimeIndex.Value == 0)
                                    {
                                        equipSettings = equipSettingsList[tableContractTimeIndex.Value];
                                        tableContractTime = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettings, tableInfoBag);
                                        timestampStart = tableContractTime.ContractEndToContractStart(timestamp);
                                        timestampStartTime = tableContractTime.ContractStartToContractStartTime(timestampStart);
                                        timestampEndTime = tableContractTime.ContractStartToContractEndTime(timestampStart);
                                        if (tableContractTimeIndex < equipSettingsList.Count - 1)
                                        {
                                            tableContractTimeIndex++;
                                        }
                                        else
                                        {
                                            tableContractTimeIndex = null;
                                        }
                                        if (tableContractTimeIndex.HasValue)
                                        {
                                            equipSettingsLoop = true;
                                        }
                                    }
                                }
                                while (equipSettingsLoop);
                            }

                            if (equipAssignIndex.HasValue)
                            {
                                do
                                {
                                    equipAssignLoop = false;
                                    // Every assignment starting up to this row's period end is
                                    // consumed here, in TimeStart order. For each one, the
                                    // integrators to recalculate are chosen again.
                                    if (dbEquipAssigns[equipAssignIndex.Value].TimeStart <= timestampEndTime)
                                    {
                                        DbEquipAssign dbEquipAssign;
                                        List<DbEquipAssignField> dbEquipAssignFields;
                                        DbEquipAssignField dbEquipAssignField;
                                        dbEquipAssign = dbEquipAssigns[equipAssignIndex.Value];
                                        // The index advances before the assignment is handled, so
                                        // each assignment is processed once. The next assignment
                                        // is checked against this row's end on the next pass of
                                        // the loop.
                                        if (equipAssignIndex < dbEquipAssigns.Count - 1)
                                        {
                                            equipAssignIndex++;
                                        }
                                        else
                                        {
                                            equipAssignIndex = null;
                                        }
                                        if (equipAssignIndex.HasValue)
                                        {
                                            equipAssignLoop = true;
                                        }
                                        // The assignment's fields are queried separately for each
                                        // assignment, and they are matched to integrators by field
                                        // name.
                                        dbEquipAssignFields = session.SessionSpDef.Query<DbEquipAssignField>().Where(c => c.EquipAssignId == dbEquipAssign).ToList();

                                        // This applies only when the assignment starts inside this
                                        // row's period.
                                        if (timestampStartTime <= dbEquipAssign.TimeStart && dbEquipAssign.TimeStart < timestampEndTime)
                                        {
                                            // These corrections run only for an assignment that
                                            // starts inside this row's period. An assignment that
                                            // starts earlier only resets the set of integrators to
                                            // recalculate.
                                            foreach (PresentIntegrator presentIntegrator in usedIntegrators)
                                            {
                                                if (presentIntegrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta)
                                                {
                                                    // A MakeDelta integrator is corrected when the
                                                    // assignment lists a start counter for its delta
                                                    // field.
                                                    if ((dbEquipAssignField = dbEquipAssignFields.FirstOrDefault(c => c.Name == presentIntegrator.DeltaField.Field.Name)) != null && dbEquipAssignField.TotalCounter.HasValue)
                                                    {
                                                        object totalValue;
                                                        // When the assignment starts exactly at the second
                                                        // row's period and the first row is the period right
                                                        // before it, the start counter becomes the total of
                                                        // that first row.
                                                        if (rowIndex == 1 && timestampStartTime == dbEquipAssign.TimeStart && rowsPresent[rowIndex - 1].Key.TimeStamp == (timestamp - 1).ToInt())
                                                        {
                                                            presentIntegrator.TotalField.MemberPresent.SetValue(rowsPresent[rowIndex - 1], dbEquipAssignField.TotalCounter.Value);
                                                        }
                                                        // The stored total of this row decides whether the
                                                        // delta is recomputed against the counter or the
                                                        // counter becomes the total.
                                                        totalValue = presentIntegrator.TotalField.MemberPresent.GetValue(rowsPresent[rowIndex]);
                                                        if (totalValue != null)
                                                        {
                                                            // The delta is the change from the counter at
                                                            // assignment. Example: counter 500 at assignment,
                                                            // stored total 530 gives delta 30.
                                                            presentIntegrator.DeltaField.MemberPresent.SetValue(rowsPresent[rowIndex], Convert.ToDouble(totalValue) - dbEquipAssignField.TotalCounter.Value);
                                                        }
                                                        else
                                                        {
                                                            // With no stored total, the start counter becomes
                                                            // this row's total and the stored delta is left as
                                                            // it is.
                                                            presentIntegrator.TotalField.MemberPresent.SetValue(rowsPresent[rowIndex], dbEquipAssignField.TotalCounter.Value);
                                                        }
                                                    }
                                                }
                                                else if (presentIntegrator.Integrator.Type == TableIntegratorTypeEnum.MakeTotal && presentIntegrator.TotalIntegrator != null)
                                                {
                                                    // A MakeTotal integrator matches on its total
                                                    // integrator's delta field name, and only the
                                                    // preceding row's total is set from the counter.
                                                    if ((dbEquipAssignField = dbEquipAssignFields.FirstOrDefault(c => c.Name == presentIntegrator.TotalIntegrator.TableIntegrator.DeltaField.Name)) != null)
                                                    {
                                                        if (dbEquipAssignField.TotalCounter.HasValue && rowIndex == 1 && timestampStartTime == dbEquipAssign.TimeStart && rowsPresent[rowIndex - 1].Key.TimeStamp == (timestamp - 1).ToInt())
                                                        {
                                                            presentIntegrator.TotalField.MemberPresent.SetValue(rowsPresent[rowIndex - 1], dbEquipAssignField.TotalCounter.Value);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // The list is rebuilt for each assignment, so a later
                                        // assignment replaces the earlier choice for the rows that
                                        // follow.
                                        integratorsToCalc.Clear();
                                        for (int i = 0; i < deltaIntegrators.Length; i++)
                                        {
                                            PresentStartValue startValue;
                                            bool calc;
                                            startValue = null;
                                            calc = false;
                                            // With a start counter, the total becomes StartValue
                                            // plus the sum of the deltas. With no counter and no
                                            // total table, the total is cleared.
                                            if ((dbEquipAssignField = dbEquipAssignFields.FirstOrDefault(c => c.Name == deltaIntegrators[i].DeltaField.Field.Name)) != null && dbEquipAssignField.TotalCounter.HasValue)
                                            {
                                                // Example: the assignment lists a counter of 500 for
                                                // the delta field, so the total is recalculated from
                                                // 500. With no counter but a total table, the
                                                // integrator is left to the total-table pass.
                                                startValue = new PresentStartValue();
                                                startValue.StartValue = dbEquipAssignField.TotalCounter.Value;
                                                calc = true;
                                            }
                                            else if (deltaIntegrators[i].TotalIntegrator == null)
                                            {
                                                calc = true;
                                            }
                                            if (calc)
                                            {
                                                // StartValueData stays null for integrators that
                                                // only have their totals cleared. The sum query
                                                // below is built only for those with a start value.
                                                deltaIntegrators[i].StartValueData = startValue;
                                                integratorsToCalc.Add(deltaIntegrators[i]);
                                            }
                                        }

                                        if (integratorsToCalc.Count > 0)
                                        {
                                            CriteriaOperatorCollection sumProperties;
                                            Dictionary<PresentIntegrator, int?> sumIndexes;
                                            ArchiveTimeStamp timestampAssign;
                                            List<object[]> sumRows;
                                            sumProperties = new CriteriaOperatorCollection();
                                            sumIndexes = new Dictionary<PresentIntegrator, int?>();
                                            // Each integrator with a start value gets one SUM
                                            // column, and sumIndexes records its position in the
                                            // result row.
                                            foreach (PresentIntegrator integrator in integratorsToCalc)
                                            {
                                                if (integrator.StartValueData != null)
                                                {
                                                    sumIndexes[integrator] = sumProperties.Count;
                                                    sumProperties.Add(new AggregateOperand(null, new OperandProperty(integrator.DeltaField.Field.Name), Aggregate.Sum, null));
                                                }
                                                else
                                                {
                                                    sumIndexes[integrator] = null;
                                                }
                                            }
                                            // The assignment time is converted to an archive
                                            // timestamp in the used span, which gives the lower
                                            // bound of the sum.
                                            timestampAssign = new ArchiveTimeStamp(tableInfoBag.UsedSpan, dbEquipAssign.TimeStart);
                                            sumRows = null;
                                            if (sumProperties.Count > 0)
                                            {
                                                CriteriaOperator criteria;
                                                CriteriaOperatorCollection groupProperties;
                                                // Deltas are summed from the assignment up to, but
                                                // not including, the view start, giving the total
                                                // just before the first shown row. Example: start
                                                // 500, earlier deltas 40 gives 540.
                                                criteria = CriteriaOperator.And(new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(dbEquip.Id), BinaryOperatorType.Equal), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(timestampAssign.ToInt()), BinaryOperatorType.GreaterOrEqual), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(timestampPresentStart.ToInt()), BinaryOperatorType.Less));
                                                // Grouping by EquipId makes the query return one row
                                                // for this equipment, or no row when no stored rows
                                                // fall in the range.
                                                groupProperties = new CriteriaOperatorCollection();
                                                groupProperties.Add(DbBaseArchive.Fields.EquipId);
                                                sumRows = session.SessionSpData.SelectData(xpoClassTable, sumProperties, criteria, groupProperties, null, false, 0, 0, null);
                                            }
                                            // Each integrator reads its sum through the recorded
                                            // column index. Integrators without a start value have
                                            // a null index.
                                            foreach (KeyValuePair<PresentIntegrator, int?> sumIndex in sumIndexes)
                                            {
                                                if (sumIndex.Value.HasValue)
                                                {
                                                    // An empty or non-double sum counts as zero.
                                                    if (sumRows.Count == 1 && sumRows[0][sumIndex.Value.Value] is double)
                                                    {
                                                        sumIndex.Key.StartValueData.SumOfDelta = (double)sumRows[0][sumIndex.Value.Value];
                                                    }
                                                    else
                                                    {
                                                        sumIndex.Key.StartValueData.SumOfDelta = 0;
                                                    }
                                                    // The preceding row gets the reconstructed total
                                                    // only when it lies at or after the assignment.
                                                    if (rowBefore != null && rowBefore.Key.TimeStamp >= timestampAssign.ToInt())
                                                    {
                                                        // Example: start counter 500 and earlier deltas of
                                                        // 40 give the preceding row a total of 540.
                                                        rowBefore.SetMemberValue(sumIndex.Key.TotalField.Field.Name, sumIndex.Key.StartValueData.StartValue + sumIndex.Key.StartValueData.SumOfDelta);
                                                    }
                                                }
                                                else if (rowBefore != null && rowBefore.Key.TimeStamp >= timestampAssign.ToInt())
                                                {
                                                    // Without a start counter, the preceding row's total
                                                    // is cleared when the row lies at or after the
                                                    // assignment.
                                                    rowBefore.SetMemberValue(sumIndex.Key.TotalField.Field.Name, null);
                                                }
                                            }
                                        }
                                    }
                                }
                                while (equipAssignLoop);
                            }

                            // Rows before the view start are not recalculated; their values were
                            // already folded into SumOfDelta by the query.
                            if (rowsPresent[rowIndex].Key.TimeStamp >= timeStampStart && integratorsToCalc.Count > 0)
                            {
                                // Recalculation uses the integrators chosen for the most recent
                                // assignment up to this row.
                                foreach (PresentIntegrator integrator in integratorsToCalc)
                                {
                                    integrator.DeltaField.Value = integrator.DeltaField.MemberPresent.GetValue(rowsPresent[rowIndex]);
                                    integrator.TotalField.Value = integrator.TotalField.MemberPresent.GetValue(rowsPresent[rowIndex]);
                                    if (integrator.StartValueData != null)
                                    {
                                        if (integrator.DeltaField.Value != null)
                                        {
                                            // The running sum grows by each shown delta. Example:
                                            // start 500, SumOfDelta 40, row delta 7 gives a total
                                            // of 547.
                                            integrator.StartValueData.SumOfDelta += Convert.ToDouble(integrator.DeltaField.Value);
                                            integrator.TotalValue = integrator.StartValueData.StartValue + integrator.StartValueData.SumOfDelta;
                                            integrator.TotalField.Value = integrator.TotalValue;
                                        }
                                        else
                                        {
                                            // A row with a null delta repeats the last computed
                                            // total and keeps its delta null.
                                            integrator.DeltaField.Value = null;
                                            integrator.TotalField.Value = integrator.TotalValue;
                                        }
                                    }
                                    else
                                    {
                                        // Without a start value, the totals of shown rows are
                                        // cleared.
                                        integrator.TotalField.Value = null;
                                    }
                                    integrator.DeltaField.MemberPresent.SetValue(rowsPresent[rowIndex], integrator.DeltaField.Value);
                                    integrator.TotalField.MemberPresent.SetValue(rowsPresent[rowIndex], integrator.TotalField.Value);
                                }
                            }
                        }
                    }

                    // MakeTotal integrators are grouped by the table that holds their totals, so
                    // each total table is queried once.
                    totalIntegratorsByTable = new Dictionary<TableInfo, List<PresentIntegrator>>();
                    foreach (PresentIntegrator integrator in deltaIntegrators)
                    {
                        if (integrator.TotalIntegrator != null)
                        {
                            if (!totalIntegratorsByTable.TryGetValue(integrator.TotalIntegrator.Table, out tableIntegrators))
                            {
                                tableIntegrators = new List<PresentIntegrator>();
                                totalIntegratorsByTable.Add(integrator.TotalIntegrator.Table, tableIntegrators);
                            }
                            tableIntegrators.Add(integrator);
                        }
                    }
                    if (totalIntegratorsByTable.Count > 0)
                    {
                        foreach (KeyValuePair<TableInfo, List<PresentIntegrator>> totalEntry in totalIntegratorsByTable)
                        {
                            PresentField pfTime;
                            TableInfo totalTable = totalEntry.Key;
                            List<PresentIntegrator> totalIntegrators = totalEntry.Value;
                            // When the total comes from the same table, empty totals are filled
                            // from that row's own total member.
                            if (totalTable == tableInfoBag.TableInfo)
                            {
                                foreach (DbBaseArchivePresent rowPresent in rowsPresent)
                                {
                                    foreach (PresentIntegrator integrator in totalIntegrators)
                                    {
                                        if (integrator.TotalField.MemberPresent.GetValue(rowPresent) == null)
                                        {
                                            integrator.TotalField.MemberPresent.SetValue(rowPresent, integrator.TotalIntegrator.TotalMember.GetValue(rowPresent));
                                        }
                                    }
                                }
                                continue;
                            }
                            // Totals from another table are used only when both tables have the
                            // same row time type.
                            if (tableInfoBag.TableInfo.EquipTypeInfo.GetTableRowTimeType(tableInfoBag.TableInfo) == tableInfoBag.TableInfo.EquipTypeInfo.GetTableRowTimeType(totalTable))
                            {
                                XPClassInfo xpoClassTotal;
                                xpoClassTotal = totalTable.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);
                                // If the total table has no storage table, it is skipped and the
                                // affected totals stay as they are.
                                if (VspDataHelper.StorageTableExists(session.SessionSpData, xpoClassTotal))
                                {
                                    CriteriaOperator criteria;
                                    CriteriaOperatorCollection totalProperties;
                                    int totalFieldsStart;
                                    List<object[]> totalRowsLoaded;
                                    List<object[]> totalRows;
                                    // For a coarser or equal total table, one extra total period
                                    // is read on each side so that totals at the ends can
                                    // propagate into the view.
                                    if (totalTable.Span >= tableInfoBag.UsedSpan)
                                    {
                                        // For a total table with the same or a coarser span, the
                                        // range is padded by one total period on each side.
                                        // Example: with a monthly total table and a daily view,
                                        // the range runs from the month before the view start to
                                        // the month after the view end.
                                        ArchiveTimeStamp totalStart = new ArchiveTimeStamp(totalTable.Span, timestampPresentStart.Time);
                                        if (totalStart.Time > ArchiveTimeStamp.MinTimeValue)
                                        {
                                            totalStart--;
                                        }
                                        ArchiveTimeStamp totalEnd = new ArchiveTimeStamp(totalTable.Span, timestampPresentEnd.Time);
                                        if (totalEnd.Time > ArchiveTimeStamp.MinTimeValue)
                                        {
                                            totalEnd++;
                                        }
                                        criteria = CriteriaOperator.And(new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(dbEquip.Id), BinaryOperatorType.Equal), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(totalStart.ToInt()), BinaryOperatorType.GreaterOrEqual), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(totalEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                                    }
                                    else
                                    {
                                        // For a finer total table, the range runs from the view
                                        // start to the step after the last shown row, without
                                        // padding.
                                        ArchiveTimeStamp totalStart = new ArchiveTimeStamp(totalTable.Span, timestampPresentStart.Time);
                                        ArchiveTimeStamp totalEnd = new ArchiveTimeStamp(totalTable.Span, (timestampPresentEnd + 1).Time);
                                        criteria = CriteriaOperator.And(new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(dbEquip.Id), BinaryOperatorType.Equal), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(totalStart.ToInt()), BinaryOperatorType.GreaterOrEqual), new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(totalEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                                    }

                                    // TimeStamp, Time and Property sit at columns 0 to 2, and the
                                    // totals follow from totalFieldsStart in the order of
                                    // totalIntegrators.
                                    totalProperties = new CriteriaOperatorCollection();
                                    totalProperties.Add(DbBaseArchive.Fields.TimeStamp);
                                    totalProperties.Add(DbBaseArchive.Fields.Time);
                                    totalProperties.Add(DbBaseArchive.Fields.Property);
                                    totalFieldsStart = totalProperties.Count;
                                    totalProperties.AddRange(totalIntegrators.Select(c => new OperandProperty(c.TotalIntegrator.TableIntegrator.TotalField.Name)));
                                    totalRowsLoaded = session.SessionSpData.SelectData(xpoClassTotal, totalProperties, criteria, null, null, false, 0, 0, null);
                                    // The Time field places a present row in a total-table period
                                    // when the total table is finer.
                                    pfTime = presentFields["Time"];
                                    totalRows = new List<object[]>();
                                    foreach (object[] totalRow in totalRowsLoaded)
                                    {
                                        // Total rows flagged NoEquipData, or with every total
                                        // null, are ignored.
                                        if (totalRow[2] is int && !((DbBaseArchivePropertyEnum)(int)totalRow[2]).HasFlag(DbBaseArchivePropertyEnum.NoEquipData))
                                        {
                                            bool hasTotalValue = false;
                                            for (int n = 0; n < totalIntegrators.Count; n++)
                                            {
                                                if (totalRow[totalFieldsStart + n] != null)
                                                {
                                                    hasTotalValue = true;
                                                    break;
                                                }
                                            }
                                            if (hasTotalValue)
                                            {
                                                // For the same or a coarser span, every total row
                                                // with a value is kept. For a finer span, a row is
                                                // kept only when its Time falls in some shown row's
                                                // period.
                                                if (totalTable.Span >= tableInfoBag.UsedSpan)
                                                {
                                                    totalRows.Add(totalRow);
                                                }
                                                else if (totalRow[1] is DateTime)
                                                {
                                                    ArchiveTimeStamp rowTimeStamp = new ArchiveTimeStamp(totalTable.Span, (DateTime)totalRow[1]);
                                                    // For a finer total table, only total rows that fall
                                                    // in a shown row's period are kept.
                                                    if (rowsPresent.Any(c => new ArchiveTimeStamp(totalTable.Span, (DateTime)pfTime.MemberPresent.GetValue(c)) == rowTimeStamp))
                                                    {
                                                        totalRows.Add(totalRow);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (totalRows.Count > 0)
                                    {
                                        // A nested session keeps the extra rows loaded for the
                                        // walk separate from the main session.
                                        using (VspDataSessionBase nestedSession = session.BeginNestedSession())
                                        {
                                            // The times of the first and last total rows, taken in
                                            // the used span, decide whether neighbouring present
                                            // rows are loaded.
                                            ArchiveTimeStamp totalTimeStampFirst = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (DateTime)totalRows[0][1]);
                                            ArchiveTimeStamp totalTimeStampLast = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (DateTime)totalRows[totalRows.Count - 1][1]);
                                            ArchiveTimeStamp presentTimeStampFirst = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsPresent[0].Key.TimeStamp);
                                            ArchiveTimeStamp presentTimeStampLast = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsPresent[rowsPresent.Count - 1].Key.TimeStamp);
                                            // Only the delta columns are loaded for neighbouring
                                            // rows, because the walks below read deltas and write
                                            // totals.
                                            HashSet<string> deltaFieldNames = new HashSet<string>();
                                            List<DbBaseArchivePresent> rowsAll;
                                            for (int n = 0; n < totalIntegrators.Count; n++)
                                            {
                                                deltaFieldNames.Add(totalIntegrators[n].DeltaField.Field.Name);
                                            }
                                            // Neighbouring rows are only needed when totals can be
                                            // dated outside the shown rows, that is, when the
                                            // total table is the same or coarser.
                                            if (totalTable.Span >= tableInfoBag.UsedSpan)
                                            {
                                                rowsAll = new List<DbBaseArchivePresent>();
                                                // Neighbouring present rows are loaded so that a
                                                // total dated outside the view can still be walked
                                                // into it. The last loaded row duplicates the first
                                                // shown one, so it is skipped, and only its delta is
                                                // copied to a newly created preceding row.
                                                if (totalTimeStampFirst <= presentTimeStampFirst)
                                                {
                                                    // The interval runs from the first total to the
                                                    // first present row, both included, so when present
                                                    // its last row is the first present row itself.
                                                    LoadPresentResult loadBefore = LoadPresent(nestedSession.SessionSpData, dbEquip, tableInfoBag.TableInfo, new ArchiveTimeStampInterval(totalTimeStampFirst, presentTimeStampFirst), deltaFieldNames);
                                                    if (loadBefore.RowsPresent.Count > 0 && loadBefore.RowsPresent[loadBefore.RowsPresent.Count - 1].Key.TimeStamp == presentTimeStampFirst.ToInt())
                                                    {
                                                        rowsAll.AddRange(loadBefore.RowsPresent.Take(loadBefore.RowsPresent.Count - 1));
                                                        if (rowBeforeCreated)
                                                        {
                                                            foreach (PresentIntegrator integrator in totalIntegrators)
                                                            {
                                                                integrator.DeltaField.MemberPresent.SetValue(rowBefore, integrator.DeltaField.MemberPresent.GetValue(loadBefore.RowsPresent[loadBefore.RowsPresent.Count - 1]));
                                                            }
                                                        }
                                                    }
                                                }
                                                rowsAll.AddRange(rowsPresent);
                                                if (presentTimeStampLast < totalTimeStampLast)
                                                {
                                                    LoadPresentResult loadAfter = LoadPresent(nestedSession.SessionSpData, dbEquip, tableInfoBag.TableInfo, new ArchiveTimeStampInterval(presentTimeStampLast + 1, totalTimeStampLast), deltaFieldNames);
                                                    // Rows after the view are added only when the first
                                                    // of them is the step right after the last present
                                                    // row, so rowsAll stays contiguous at that boundary.
                                                    if (loadAfter.RowsPresent.Count > 0 && loadAfter.RowsPresent[0].Key.TimeStamp == (presentTimeStampLast + 1).ToInt())
                                                    {
                                                        rowsAll.AddRange(loadAfter.RowsPresent);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For a finer total table, the walks work directly
                                                // on rowsPresent.
                                                rowsAll = rowsPresent;
                                            }

                                            // Backward pass: from each known total, earlier rows
                                            // get total minus the later deltas. Example: total
                                            // 1000, this delta 10, so the previous row gets 990.
                                            // The walk stops at a timestamp gap, at a row that
                                            // already has a total, or at a null delta.
                                            for (int totalRowIndex = 0; totalRowIndex < totalRows.Count; totalRowIndex++)
                                            {
                                                int rowIndex;
                                                if (totalTable.Span >= tableInfoBag.UsedSpan)
                                                {
                                                    // For the same or a coarser span, the total row's
                                                    // Time is converted to the used span to find the
                                                    // present row with that key.
                                                    ArchiveTimeStamp minTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (DateTime)totalRows[totalRowIndex][1]);
                                                    rowIndex = rowsAll.FindIndex(c => c.Key.TimeStamp == minTimeStamp.ToInt());
                                                }
                                                else
                                                {
                                                    // For a finer span, the total row's timestamp is
                                                    // compared with each present row's Time in the total
                                                    // span, and FindIndex takes the first match.
                                                    ArchiveTimeStamp minTimeStamp = new ArchiveTimeStamp(totalTable.Span, (int)totalRows[totalRowIndex][0]);
                                                    rowIndex = rowsAll.FindIndex(c => new ArchiveTimeStamp(totalTable.Span, (DateTime)pfTime.MemberPresent.GetValue(c)) == minTimeStamp);
                                                }
                                                if (rowIndex >= 0)
                                                {
                                                    ArchiveTimeStamp rowTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsAll[rowIndex].Key.TimeStamp);
                                                    for (int n = 0; n < totalIntegrators.Count; n++)
                                                    {
                                                        // Each integrator is walked separately, and a null
                                                        // total in the total row leaves that integrator's
                                                        // rows unchanged.
                                                        if (totalRows[totalRowIndex][totalFieldsStart + n] != null)
                                                        {
                                                            ArchiveTimeStamp expectedTimeStamp = rowTimeStamp;
                                                            double totalValue = Convert.ToDouble(totalRows[totalRowIndex][totalFieldsStart + n]);
                                                            for (int index = rowIndex; index >= 0; index--)
                                                            {
                                                                if (rowsAll[index].Key.TimeStamp != expectedTimeStamp.ToInt() || totalIntegrators[n].TotalField.MemberPresent.GetValue(rowsAll[index]) != null)
                                                                {
                                                                    break;
                                                                }
                                                                totalIntegrators[n].TotalField.MemberPresent.SetValue(rowsAll[index], totalValue);
                                                                if (totalIntegrators[n].DeltaField.MemberPresent.GetValue(rowsAll[index]) == null)
                                                                {
                                                                    break;
                                                                }
                                                                totalValue -= Convert.ToDouble(totalIntegrators[n].DeltaField.MemberPresent.GetValue(rowsAll[index]));
                                                                expectedTimeStamp--;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Forward pass: later rows get the known total plus
                                            // their deltas. It stops at a gap, at a null delta, or
                                            // at a row that already has a total, after that row's
                                            // delta has been counted.
                                            for (int totalRowIndex = totalRows.Count - 1; totalRowIndex >= 0; totalRowIndex--)
                                            {
                                                int rowIndex;
                                                if (totalTable.Span >= tableInfoBag.UsedSpan)
                                                {
                                                    ArchiveTimeStamp minTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (DateTime)totalRows[totalRowIndex][1]);
                                                    rowIndex = rowsAll.FindIndex(c => c.Key.TimeStamp == minTimeStamp.ToInt());
                                                }
                                                else
                                                {
                                                    ArchiveTimeStamp minTimeStamp = new ArchiveTimeStamp(totalTable.Span, (int)totalRows[totalRowIndex][0]);
                                                    rowIndex = rowsAll.FindIndex(c => new ArchiveTimeStamp(totalTable.Span, (DateTime)pfTime.MemberPresent.GetValue(c)) == minTimeStamp);
                                                }
                                                if (rowIndex >= 0)
                                                {
                                                    ArchiveTimeStamp rowTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsAll[rowIndex].Key.TimeStamp);
                                                    for (int n = 0; n < totalIntegrators.Count; n++)
                                                    {
                                                        if (totalRows[totalRowIndex][totalFieldsStart + n] != null)
                                                        {
                                                            // The forward walk starts at the row after the one
                                                            // holding the total. Example: total 990 at that row
                                                            // and a next delta of 10 writes 1000 to the next
                                                            // row.
                                                            ArchiveTimeStamp expectedTimeStamp = rowTimeStamp + 1;
                                                            double totalValue = Convert.ToDouble(totalRows[totalRowIndex][totalFieldsStart + n]);
                                                            for (int index = rowIndex + 1; index < rowsAll.Count; index++)
                                                            {
                                                                if (rowsAll[index].Key.TimeStamp != expectedTimeStamp.ToInt() || totalIntegrators[n].DeltaField.MemberPresent.GetValue(rowsAll[index]) == null)
                                                                {
                                                                    break;
                                                                }
                                                                totalValue += Convert.ToDouble(totalIntegrators[n].DeltaField.MemberPresent.GetValue(rowsAll[index]));
                                                                // The row's delta is already added when a stored
                                                                // total stops the walk, so the existing total is
                                                                // kept and not overwritten.
                                                                if (totalIntegrators[n].TotalField.MemberPresent.GetValue(rowsAll[index]) != null)
                                                                {
                                                                    break;
                                                                }
                                                                totalIntegrators[n].TotalField.MemberPresent.SetValue(rowsAll[index], totalValue);
                                                                expectedTimeStamp++;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The preceding row and any rows added to rowsPresent are converted and decoded
                // here as well, but only rows from the view start are returned.
                foreach (DbBaseArchivePresent rowPresent in rowsPresent)
                {
                    foreach (PresentField presentField in presentFields.Values)
                    {
                        presentField.Value = presentField.MemberPresent.GetValue(rowPresent);
                        // Conversion to the view unit is written straight into the row object, so
                        // a row converted once must not be converted again.
                        if (presentField.Value != null && presentField.Settings != null && presentField.MeasureUnitForView != null && presentField.Settings.MeasureUnit != null)
                        {
                            presentField.MemberPresent.SetValue(rowPresent, presentField.Settings.MeasureUnit.ConvertTo(Convert.ToDouble(presentField.Value), presentField.MeasureUnitForView));
                        }
                    }

                    foreach (PresentEventPair eventPair in eventPairs)
                    {
                        // The data field value is the one just read for this row in the loop
                        // above.
                        if (eventPair.DataField.Value != null)
                        {
                            EquipEventBitNumberGroup eventGroupValues;
                            // A null decode result leaves the text member as stored. A decoded
                            // group replaces it with the decoded object.
                            if ((eventGroupValues = tableInfoBag.TableInfo.EquipTypeInfo.GetEquipGroupValues(eventPair.EventPair.EventGroup, eventPair.DataField.Value, false, StatusWordFormatEnum.Unknown)) != null)
                            {
                                eventPair.TextField.MemberPresent.SetValue(rowPresent, eventGroupValues);
                            }
                        }
                    }

                    // The preceding row and the extra loaded rows are used only for computation;
                    // only rows from the view start onward are returned.
                    if (rowPresent.Key.TimeStamp >= timeStampStart)
                    {
                        result.Rows.Add(rowPresent);
                    }
                }
                // RowStart is the reused or created preceding row, or null when the view starts at
                // the minimum time.
                result.RowStart = rowBefore;
                if (result.Rows.Count > 0)
                {
                    result.RowEnd = result.Rows[result.Rows.Count - 1];
                }
                return result;
            }
            catch
            {
                throw;
            }
        }
    }
}
