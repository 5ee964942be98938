/*
 * Builds a DataTable of polled equipment data from an ObvaTo4 source, and matches external
 * equipment and group connections to local database records. For a database source, the columns
 * come from XPO class metadata: the archive class when the poll type has archive flags, otherwise
 * the current-values class. Rows are then fetched one page at a time, filtered by equipment, time
 * depth and poll type. For a file source, an XML table is read from a zip entry, and some archive
 * columns are renamed depending on the equipment type. Rows outside the depth range or the
 * poll-type filter are then deleted in memory. The two static finders do not depend on the loader
 * and return null when nothing suitable is found.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Ionic.Zip;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ObvaTo.External.ObvaTo4
{
  public partial class ExternalConnectionObvaTo4 : ExternalConnection<ExternalConnectionSettingsObvaTo4>
  {
    /// <summary>
    /// Returns null when the source type is neither Database nor File, or when obj is not an
    /// ExternalEquipTable. It also returns null for a database source whose poll type has no
    /// archive, current or ServiceInfo flags. rowsPart picks one page of rows; when it is null or
    /// negative, skip and top stay at zero.
    /// </summary>
    protected override DataTable OnLoadDataTable(ExternalWork work, ExternalDataObject obj, int? rowsPart)
    {
      DataTable dt = null;
      switch (ConnectionSettings.SourceType)
      {
        case ObvaTo4SourceTypeEnum.Database:
          if (obj is ExternalEquipTable exEquipTable)
          {
            // The archive branch is tested first, so a poll type with both archive and current
            // flags is read from the archive table.
            if (PollDataCommonHelper.HasAnyArchive(exEquipTable.PollDataType))
            {
              var xpArClass = exEquipTable.TableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Archive);
              // Names of the fields that are mapped as not-null. They only decide the nullability
              // of string and byte[] columns below.
              var archiveFields = (VspDataHelper.GetNotNullFiledNames(xpArClass));
              // Only members that map to a column and have no sub-members become columns, which
              // gives one DataColumn per stored field.
              var exMembers = xpArClass.Members.Where(c => (c.MappingField != null) && (c.SubMembers.Count == 0)).ToList();

              dt = new DataTable(EquipTypeInfo.GetArchiveTableName(exEquipTable.TableInfoBag.TableInfo, ArchiveTableTypeEnum.Archive));
              // Links each member to its column, so every loaded object can fill a row by reading
              // each member's value.
              var msDic = new Dictionary<XPMemberInfo, DataColumn>();
              var primaryKeys = new List<DataColumn>();
              foreach (var exMember in exMembers)
              {
                DataColumn col;
                int? size = null;
                // For string and byte[] members, nullability comes from the not-null field list,
                // and the declared size is recorded (-1 when there is no SizeAttribute).
                if ((exMember.MemberType == typeof(string)) || (exMember.MemberType == typeof(byte[])))
                {
                  size = (exMember.GetAttributeInfo(typeof(DevExpress.Xpo.SizeAttribute)) as DevExpress.Xpo.SizeAttribute)?.Size ?? -1;
                  col = new DataColumn(exMember.MappingField, exMember.MemberType);
                  col.AllowDBNull = !archiveFields.Contains(exMember.MappingField);
                }
                else if (Nullable.GetUnderlyingType(exMember.MemberType) is var exType && (exType != null))
                {
                  col = new DataColumn(exMember.MappingField, exType);
                  col.AllowDBNull = true;
                }
                else
                {
                  col = new DataColumn(exMember.MappingField, exMember.MemberType);
                  col.AllowDBNull = false;
                }
                if (size != null)
                {
                  // Size and NotNull are kept as extended properties, so code that consumes the
                  // table can rebuild the column constraints.
                  col.ExtendedProperties["Size"] = size.Value.ToString();
                }
                if (!col.AllowDBNull)
                {
                  col.ExtendedProperties["NotNull"] = true;
                }
                if (col.DataType == typeof(DateTime))
                {
                  // Unspecified mode stores DateTime values as they are, with no local or UTC
                  // conversion when the table is serialized.
                  col.DateTimeMode = DataSetDateTime.Unspecified;
                }
                dt.Columns.Add(col);
                msDic[exMember] = col;
                // EquipId and TimeStamp form a composite key, so the table holds at most one
                // archive row per equipment and timestamp.
                if ((exMember.Name == DbBaseArchive.Fields.EquipId.PropertyName) ||
                    (exMember.Name == DbBaseArchive.Fields.TimeStamp.PropertyName))
                {
                  primaryKeys.Add(col);
                }
              }

              if (primaryKeys.Count > 0)
              {
                dt.PrimaryKey = primaryKeys.ToArray();
              }

              // When the storage table does not exist, the method returns the table with its
              // columns but no rows.
              if (session.SessionSpData.StorageTableExists(xpArClass))
              {
                int skip = 0;
                int top = 0;
                // Paging applies only when rowsPart is non-negative and the table has a positive
                // rows-per-part value. For example, rowsPart 2 with 500 rows per part gives skip
                // 1000 and top 500.
                if ((rowsPart != null) && (rowsPart.Value >= 0) && (exEquipTable.GetRowsAtPart() > 0))
                {
                  skip = rowsPart.Value * exEquipTable.GetRowsAtPart();
                  top = exEquipTable.GetRowsAtPart();
                }

                var stampRange = GetDepthRange(work.Options, exEquipTable);
                CriteriaOperator baseCriteria = DbBaseArchive.Fields.EquipId == exEquipTable.Equip.Id;
                if (stampRange != null)
                {
                  // CriteriaOperator.And ignores null operands, so without TimeStampEnd only the
                  // lower bound applies. Both bounds are inclusive integer timestamps.
                  baseCriteria = CriteriaOperator.And(
                    baseCriteria,
                    DbBaseArchive.Fields.TimeStamp >= stampRange.TimeStampStart.ToInt(),
                    (stampRange.TimeStampEnd != null) ? DbBaseArchive.Fields.TimeStamp <= stampRange.TimeStampEnd.Value.ToInt() : null);
                }
                SortingCollection sorting = new SortingCollection();
                // Sorting by ascending timestamp gives skip and top a fixed row order to page
                // through.
                sorting.Add(new SortProperty(DbBaseArchive.Fields.TimeStamp, SortingDirection.Ascending));
                var data = session.SessionSpData.GetObjects(xpArClass, baseCriteria, sorting, skip, top, false, true)
                  .Cast<DbBaseArchive>().ToList();

                // BeginLoadData suspends constraint checks until EndLoadData. A duplicate key
                // among the loaded rows therefore surfaces as an exception at EndLoadData.
                dt.BeginLoadData();
                foreach (var dtRow in data)
                {
                  var row = dt.NewRow();
                  foreach (var kvp in msDic)
                  {
                    // A null member value is stored as DBNull.Value, because DataRow cells do not
                    // take null.
                    row[kvp.Value] = kvp.Key.GetValue(dtRow) ?? DBNull.Value;
                  }
                  dt.Rows.Add(row);
                }
                dt.EndLoadData();
              }
            }
            else if (PollDataCommonHelper.HasAnyCurrent(exEquipTable.PollDataType) ||
                     exEquipTable.PollDataType.HasFlag(PollDataTypeEnum.ServiceInfo))
            {
              var xpDataClass = session.SessionSpData.Dictionary.CreateSpDataCurrentClass();
              var curValFields = VspDataHelper.GetNotNullFiledNames(xpDataClass);
              var exMembers = xpDataClass.Members.Where(c => (c.MappingField != null) && (c.SubMembers.Count == 0)).ToList();

              dt = new DataTable(xpDataClass.TableName);
              var msDic = new Dictionary<XPMemberInfo, DataColumn>();
              var primaryKeys = new List<DataColumn>();
              foreach (var exMember in exMembers)
              {
                DataColumn col;
                int? size = null;
                if ((exMember.MemberType == typeof(string)) || (exMember.MemberType == typeof(byte[])))
                {
                  size = (exMember.GetAttributeInfo(typeof(DevExpress.Xpo.SizeAttribute)) as DevExpress.Xpo.SizeAttribute)?.Size ?? -1;
                  col = new DataColumn(exMember.MappingField, exMember.MemberType);
                  col.AllowDBNull = !curValFields.Contains(exMember.MappingField);
                }
                else if (Nullable.GetUnderlyingType(exMember.MemberType) is var exType && (exType != null))
                {
                  col = new DataColumn(exMember.MappingField, exType);
                  col.AllowDBNull = true;
                }
                else
                {
                  col = new DataColumn(exMember.MappingField, exMember.MemberType);
                  col.AllowDBNull = false;
                }
                if (size != null)
                {
                  col.ExtendedProperties["Size"] = size.Value.ToString();
                }
                if (!col.AllowDBNull)
                {
                  col.ExtendedProperties["NotNull"] = true;
                }
                if (col.DataType == typeof(DateTime))
                {
                  col.DateTimeMode = DataSetDateTime.Unspecified;
                }
                dt.Columns.Add(col);
                msDic[exMember] = col;
                // Current-value rows are keyed by equipment, poll time, parameter and channel
                // number.
                if ((exMember.Name == DbTable_CurVal_ParamsBase.Fields.EquipId.PropertyName) ||
                    (exMember.Name == DbTable_CurVal_ParamsBase.Fields.PollTimeUtc.PropertyName) ||
                    (exMember.Name == DbTable_CurVal_ParamsBase.Fields.EquipTypeParamId.PropertyName) ||
                    (exMember.Name == DbTable_CurVal_ParamsBase.Fields.ChannelNumber.PropertyName))
                {
                  primaryKeys.Add(col);
                }
              }
              if (primaryKeys.Count > 0)
              {
                dt.PrimaryKey = primaryKeys.ToArray();
              }

              if (session.SessionSpData.StorageTableExists(xpDataClass))
              {
                int skip = 0;
                int top = 0;
                if ((rowsPart != null) && (rowsPart.Value >= 0) && (exEquipTable.GetRowsAtPart() > 0))
                {
                  skip = rowsPart.Value * exEquipTable.GetRowsAtPart();
                  top = exEquipTable.GetRowsAtPart();
                }

                var stampRange = GetDepthRange(work.Options, exEquipTable);
                // A stored row matches when its PollDataType shares at least one bit with the
                // requested flags. For example, stored 6 AND requested 2 gives 2, which is greater
                // than 0, so the row matches.
                var baseCriteria = CriteriaOperator.And(
                  DbTable_CurVal_ParamsBase.Fields.EquipId == exEquipTable.Equip.Id,
                  new BinaryOperator(
                    new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollDataType, (int)exEquipTable.PollDataType, BinaryOperatorType.BitwiseAnd),
                    new ConstantValue(0),
                    BinaryOperatorType.Greater));
                if (stampRange != null)
                {
                  // The bounds are converted to UTC to match PollTimeUtc. The upper bound adds one
                  // second and uses strict less-than, so the whole last second is included: an end
                  // of 12:00:05 keeps 12:00:05.9 and drops 12:00:06.
                  baseCriteria = CriteriaOperator.And(
                    baseCriteria,
                    DbTable_CurVal_ParamsBase.Fields.PollTimeUtc >= stampRange.TimeStart.ToUniversalTime(),
                    (stampRange.TimeEnd != null) ? DbTable_CurVal_ParamsBase.Fields.PollTimeUtc < stampRange.TimeEnd.Value.ToUniversalTime().AddSeconds(1) : null);
                }
                SortingCollection sorting = new SortingCollection();
                sorting.Add(new SortProperty(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, SortingDirection.Ascending));
                var data = session.SessionSpData.GetObjects(xpDataClass, baseCriteria, sorting, skip, top, false, true)
                  .Cast<DbTable_CurVal_ParamsBase>().ToList();

                dt.BeginLoadData();
                foreach (var dtRow in data)
                {
                  var row = dt.NewRow();
                  foreach (var kvp in msDic)
                  {
                    row[kvp.Value] = kvp.Key.GetValue(dtRow) ?? DBNull.Value;
                  }
                  dt.Rows.Add(row);
                }
                dt.EndLoadData();
              }
            }
          }
          break;
        
        case ObvaTo4SourceTypeEnum.File:
          if (obj is ExternalEquipTable exEquipTable2)
          {
            // A non-blank TableName takes priority. Otherwise the name is chosen as in the
            // database branch: the archive table name for archive poll types, else the current
            // table name.
            string tableName =
              !StringHelper.IsNullOrWhiteSpace(exEquipTable2.TableName) ? exEquipTable2.TableName :
              PollDataCommonHelper.HasAnyArchive(exEquipTable2.PollDataType) ? EquipTypeInfo.GetArchiveTableName(exEquipTable2.TableInfoBag.TableInfo, ArchiveTableTypeEnum.Archive) :
              EquipTypeInfo.GetCurrentTableName();
            // The entry name is built from the equipment id, table name, poll type and rowsPart,
            // so each part is a separate entry. When no entry has that name, dt stays null.
            ZipEntry zipETable = zip[exEquipTable2.Data.GetFileNameOfEquipTable(exEquipTable2.Equip.Id, tableName, 
              exEquipTable2.PollDataType, rowsPart)];
            if (zipETable != null)
            {
              // Encrypted entries are opened with a password, and the entry content is read as
              // UTF-8 XML.
              using (var zipSrcStream = zipETable.UsesEncryption ? zipETable.OpenReader("ZIP_PASSWORD_PLACEHOLDER") : zipETable.OpenReader())
              using (var reader = new System.IO.StreamReader(zipSrcStream, System.Text.Encoding.UTF8))
              {
                dt = new DataTable(tableName);
                dt.ReadXml(reader);

                if (PollDataCommonHelper.HasAnyArchive(exEquipTable2.PollDataType))
                {
                  // For three equipment types, archive columns read from the file are renamed by
                  // fixed patterns. Any column that matches no pattern keeps its name.
                  switch (exEquipTable2.TableInfoBag.TableInfo.EquipTypeInfo.Code)
                  {
                    case EquipTypeCodeEnum.SpectrM5:
                      foreach (DataColumn col in dt.Columns)
                      {
                        if (col.ColumnName.StartsWith("Tов_ТС"))
                        {
                          // This exact name is checked before the general replace, because the
                          // replace would produce a different name for it.
                          if (col.ColumnName == "Tов_ТС4")
                          {
                            col.ColumnName = "Tоткс";
                          }
                          else
                          {
                            col.ColumnName = col.ColumnName.Replace("Tов_ТС", "Tотк");
                          }
                        }
                      }
                      break;
                    case EquipTypeCodeEnum.SpectrM10:
                      foreach (DataColumn col in dt.Columns)
                      {
                        if (col.ColumnName.EndsWith("тс4"))
                        {
                          // Exact names are matched first and get their own target name. Other
                          // names with the same suffix only have that suffix replaced.
                          if (col.ColumnName == "Tошдтс4")
                          {
                            col.ColumnName = "Tфут";
                          }
                          else
                          {
                            col.ColumnName = col.ColumnName.Replace("тс4", "ут");
                          }
                        }
                        else if (col.ColumnName.EndsWith("тс5"))
                        {
                          if (col.ColumnName == "Tошдтс5")
                          {
                            col.ColumnName = "Tфсум";
                          }
                          else
                          {
                            col.ColumnName = col.ColumnName.Replace("тс5", "сум");
                          }
                        }
                      }
                      break;
                    case EquipTypeCodeEnum.Mx1ModeT:
                      foreach (DataColumn col in dt.Columns)
                      {
                        if (col.ColumnName.EndsWith("тс3"))
                        {
                          if (col.ColumnName == "Tошдтс3")
                          {
                            col.ColumnName = "Tфп";
                          }
                          else
                          {
                            col.ColumnName = col.ColumnName.Replace("тс3", "п");
                          }
                        }
                        else if (col.ColumnName.EndsWith("тс4"))
                        {
                          if (col.ColumnName == "Tошдтс4")
                          {
                            col.ColumnName = "Tфут";
                          }
                          else
                          {
                            col.ColumnName = col.ColumnName.Replace("тс4", "ут");
                          }
                        }
                      }
                      break;
                  }
                }

                // Archive tables are filtered on the integer TimeStamp column and current tables
                // on PollTimeUtc. An empty table, or one without that column, is returned
                // unfiltered.
                var stampColumn = PollDataCommonHelper.HasAnyArchive(exEquipTable2.PollDataType) ? dt.Columns["TimeStamp"] : dt.Columns["PollTimeUtc"];
                if ((dt.Rows.Count > 0) && (stampColumn != null))
                {
                  var stampRange = GetDepthRange(work.Options, exEquipTable2);
                  if (PollDataCommonHelper.HasAnyArchive(exEquipTable2.PollDataType))
                  {
                    if (stampRange != null)
                    {
                      dt.BeginLoadData();
                      var depthMin = stampRange.TimeStampStart.ToInt();
                      var depthMax = stampRange.TimeStampEnd?.ToInt();
                      // ToArray takes a snapshot so that deleting rows does not disturb the loop.
                      // AcceptChanges afterwards removes the deleted rows from the table.
                      foreach (var row in dt.Rows.Cast<DataRow>().ToArray())
                      {
                        var timeStamp = row.Field<int>(stampColumn);
                        // Both ends are inclusive. For example, with depthMin 100 and depthMax
                        // 200, rows 100 and 200 are kept and rows 99 and 201 are dropped. Without
                        // an end, only the lower bound applies.
                        if ((timeStamp < depthMin) || ((depthMax != null) && (depthMax.Value < timeStamp)))
                        {
                          row.Delete();
                        }
                      }
                      dt.AcceptChanges();
                      dt.EndLoadData();
                    }
                    // When the table info's span is Empty, a row is kept only if its timestamp
                    // comes back unchanged after a round trip through ArchiveTimeStamp with
                    // UsedSpan.
                    if (exEquipTable2.TableInfoBag.TableInfo.Span == ArchiveTimeSpan.Empty)
                    {
                      dt.BeginLoadData();
                      foreach (var row in dt.Rows.Cast<DataRow>().ToArray())
                      {
                        var timeStamp = row.Field<int>(stampColumn);
                        if (new ArchiveTimeStamp(exEquipTable2.TableInfoBag.UsedSpan, timeStamp).ToInt() != timeStamp)
                        {
                          row.Delete();
                        }
                      }
                      dt.AcceptChanges();
                      dt.EndLoadData();
                    }
                  }
                  else if (PollDataCommonHelper.HasAnyCurrent(exEquipTable2.PollDataType))
                  {
                    dt.BeginLoadData();
                    DateTime depthMinUtc = DateTime.MinValue;
                    DateTime? depthMaxUtc = null;
                    if (stampRange != null)
                    {
                      depthMinUtc = stampRange.TimeStart.ToUniversalTime();
                      // The upper bound is pushed one second later and compared with less-than, so
                      // rows up to and including end plus one second are kept.
                      depthMaxUtc = stampRange.TimeEnd?.ToUniversalTime().AddSeconds(1);
                    }
                    var dcType = dt.Columns["PollDataType"];
                    // The requested current flags come from the work options, not from the table's
                    // own poll type.
                    var filterType = PollDataCommonHelper.GetCurrents(work.Options.Data);
                    foreach (var row in dt.Rows.Cast<DataRow>().ToArray())
                    {
                      if (stampRange != null)
                      {
                        var time = row.Field<DateTime>(stampColumn);
                        if ((time < depthMinUtc) || ((depthMaxUtc != null) && (depthMaxUtc.Value < time)))
                        {
                          row.Delete();
                          continue;
                        }
                      }

                      // When the PollDataType column is missing, every row is treated as
                      // MaxValues. A row is dropped when its flags share no bit with the filter.
                      var currVals = (dcType != null) ? row.Field<int>(dcType) : (int)PollDataTypeEnum.MaxValues;
                      if ((currVals & (int)filterType) == 0)
                      {
                        row.Delete();
                      }
                    }
                    dt.AcceptChanges();
                    dt.EndLoadData();
                  }
                }
              }
            }
          }
          break;
      }
      return dt;
    }

    /// <summary>
    /// Matches on serial number together with the equipment type GUID and returns the first match.
    /// Returns null when the type is missing, the GUID is empty, the serial is blank, or nothing
    /// matches.
    /// </summary>
    public static DbEquip FindEquip(IEnumerable<DbEquip> allEquips, ExternalEquip exEquip)
    {
      DbEquip retVal = null;
      if (exEquip.EquipType is var equipType && (equipType != null) && 
          (equipType.Guid != Guid.Empty) &&
          !exEquip.SerialNumber.IsNullOrWhiteSpace())
      {
        var eqs = EquipTypeHelper.FindEquips(allEquips, exEquip.SerialNumber, equipType.Guid);
        if (eqs.Count > 0)
        {
          retVal = eqs[0];
        }
      }
      return retVal;
    }

    public static DbGroupConnection FindGroupConnection(IEnumerable<DbGroupConnection> allGroupConnections, ExternalGroupConnection exGroupConnection)
    {
      DbGroupConnection retVal = null;
      var exGcTypeInfo = ConnectionTypeHelper.FindConnectionType(exGroupConnection.Type);
      // For a known adapter group, candidates are looked up by adapter group, adapter id and
      // network port only.
      if (exGcTypeInfo.AdapterGroup != ConnectionAdapterGroupEnum.Unknown)
      {
        var exGcs = ConnectionTypeHelper.FindAdapterConnections(
          allGroupConnections,
          exGcTypeInfo.AdapterGroup, null, null,
          exGroupConnection.AdapterId,
          exGroupConnection.NetworkPort);
        if (exGcs.Count > 0)
        {
          // An external connection of the Asev or Assv kind needs a candidate of the same kind.
          // The result can therefore be null even when candidates exist.
          if (ConnectionTypeHelper.IsAsevType(exGroupConnection.Type))
          {
            retVal = exGcs.FirstOrDefault((c) => ConnectionTypeHelper.IsAsevType((ConnectionTypeEnum)c.Type));
          }
          else if (ConnectionTypeHelper.IsAssvType(exGroupConnection.Type))
          {
            retVal = exGcs.FirstOrDefault((c) => ConnectionTypeHelper.IsAssvType((ConnectionTypeEnum)c.Type));
          }
          else
          {
            retVal = exGcs[0];
          }
        }
      }
      else
      {
        // For an unknown adapter group, the full definition is compared on adapter id, network
        // port and modem SIM. Only a single unique match is accepted; several matches give null.
        var exGcs = ConnectionTypeHelper.FindConnections(allGroupConnections, exGroupConnection.ToGroupConnectionDef(), 
          ConnectionTypeCompareEnum.ValueAtAdapterId |
          ConnectionTypeCompareEnum.ValueAtNetworkPort |
          ConnectionTypeCompareEnum.ValueAtModemSim);
        if (exGcs.Count == 1)
        {
          retVal = exGcs[0];
        }
      }
      return retVal;
    }
  }
}
