/*
 * Serves the report-task editor: it returns report tasks, equipment, equipment lists, measure
 * schemes (points), point lists and users as JSON, works out which measure unit groups a selection
 * of these covers, and saves a task with its link rows. Each method opens its own unit of work
 * from VspClient and loads query results into memory (ToArray/ToHashSet) before projecting them.
 * Equipment, list and point results pass through StatusInfo permission checks, but users do not.
 * Task rebuilds the editor state by passing the stored links to MuGroups. Save does the reverse:
 * it stores times as invariant "c" TimeSpan strings and unit choices as XML, syncs the link tables
 * and commits once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using DevExpress.Xpo;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Api;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Helpers;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.ReportTask;

namespace ObvaTo.Services.WebService.Infrastructure {
  class ReportTaskService : BaseService {
    public ReportTaskService(VspClient client, StatusInfo statusInfo)
      : base(client, statusInfo) {
    }

    /// <summary>
    /// The query is loaded with ToArray while the unit of work is open, but the anonymous
    /// projection runs lazily when the caller enumerates, after disposal, over objects already in
    /// memory.
    /// </summary>
    public IEnumerable<object> Tasks() {
      try {
        using (var uow = VspClient.CreateUnitOfWork())
          return from r in uow.Query<DbReportTask>().ToArray() select new {r.Id, r.Name, r.Active};
      } catch (Exception ex) {
        throw;
      }
    }

    /// <summary>
    /// Lists equipment the current user may see. connectionGroupType is the group type of the
    /// connection type named by GroupConnectionId.Type, or 0 when no connection group is set. state
    /// is the highest common status reported for the item.
    /// </summary>
    public JArray Equips() {
      var res = new JArray();

      using (var uow = VspClient.CreateUnitOfWork()) {
        res = JArray.FromObject(
          from r in uow.Query<DbEquip>().ToArray()
          where StatusInfo.IsAllowedEquip(r.Id)
          select new JObject {
            ["id"] = r.Id,
            ["type"] = (int) ObjectType.Equip,
            ["name"] = r.FullName,
            ["connectionGroupType"] =
              r.GroupConnectionId != null
                ? (int) ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum) r.GroupConnectionId.Type].Group.Type
                : 0,
            ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetEquipCommonStatus(r.Id))
          });
      }

      return res;
    }

    /// <summary>
    /// Same shape as Equips, but for equipment lists and without a connection group field.
    /// </summary>
    public JArray EquipLists() {
      var res = new JArray();

      using (var uow = VspClient.CreateUnitOfWork()) {
        res = JArray.FromObject(
          from r in uow.Query<DbEquipList>().ToArray()
          where StatusInfo.IsAllowedEquipList(r.Id)
          select new JObject {
            ["id"] = r.Id,
            ["type"] = (int) ObjectType.EquipList,
            ["name"] = r.Name,
            ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetEquipListCommonStatus(r.Id))
          });
      }

      return res;
    }

    /// <summary>
    /// Like Equips, but for measure schemes; systemType comes from the linked scheme row.
    /// </summary>
    public JArray Points() {
      var res = new JArray();

      using (var uow = VspClient.CreateUnitOfWork()) {
        res = JArray.FromObject(
          from r in uow.Query<DbMeasureScheme>().ToArray()
          where StatusInfo.IsAllowedMeasureScheme(r.Id)
          select new JObject {
            ["id"] = r.Id,
            ["type"] = (int) ObjectType.MeasureScheme,
            ["systemType"] = r.SchemeId.SystemType,
            ["name"] = r.FullName,
            ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(r.Id))
          });
      }

      return res;
    }

    /// <summary>
    /// Returns every user with no permission filter, because users are mailing recipients rather
    /// than report sources.
    /// </summary>
    public JArray Users() {
      var res = new JArray();

      using (var uow = VspClient.CreateUnitOfWork()) {
        res = JArray.FromObject(
          from r in uow.Query<DbUser>().ToArray()
          select new JObject {
            ["id"] = r.Id,
            ["type"] = (int) ObjectType.User,
            ["desc"] = r.Note,
            ["name"] = r.FullName
          });
      }

      return res;
    }

    /// <summary>
    /// Like EquipLists, but for measure scheme lists.
    /// </summary>
    public JArray PointLists() {
      var res = new JArray();

      using (var uow = VspClient.CreateUnitOfWork()) {
        res = JArray.FromObject(
          from r in uow.Query<DbMeasureSchemeList>().ToArray()
          where StatusInfo.IsAllowedMeasureSchemeList(r.Id)
          select new JObject {
            ["id"] = r.Id,
            ["type"] = (int) ObjectType.MeasureSchemeList,
            ["name"] = r.Name,
            ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeListCommonStatus(r.Id))
          });
      }

      return res;
    }

    /// <summary>
    /// Collects the measure unit groups used by the sources a task reads. The point side and the
    /// equipment side are each added only when their source mode is All or Selected; any other mode
    /// adds nothing for that side. The result keeps only groups that have an entry in
    /// MeasureUnitHelper.MeasureUnitGroups, so callers can look up their base unit.
    /// </summary>
    IEnumerable<MeasureUnitGroupTypeEnum> MuGroups(int[] points, int[] pointLists, int[] equips, int[] equipLists,
      ArchiveTypeEnum archiveType, ReportTaskSourceEquip sourceEquip, ReportTaskSourceMeasureScheme sourcePoint) {
      using (var uow = VspClient.CreateUnitOfWork()) {
        var unions = new HashSet<MeasureUnitGroupTypeEnum>();

        if (sourcePoint == ReportTaskSourceMeasureScheme.All ||
            sourcePoint == ReportTaskSourceMeasureScheme.Selected) {
          // A set, so a scheme shared by several points or lists is loaded and scanned once.
          var dbSchemes = new HashSet<DbScheme>();

          if (sourcePoint == ReportTaskSourceMeasureScheme.All) {
            // All mode ignores the points and pointLists arguments and takes the scheme of every
            // measure scheme the user may see.
            dbSchemes.AddRange(from r in uow.Query<DbMeasureScheme>().ToHashSet()
              where StatusInfo.IsAllowedMeasureScheme(r.Id)
              select r.SchemeId);
          } else if (sourcePoint == ReportTaskSourceMeasureScheme.Selected) {
            if (pointLists != null && pointLists.Length > 0) {
              // Each selected list adds the schemes of its permitted items; one query runs per
              // list.
              foreach (var dbPointList in uow.GetObjectsByKeys<DbMeasureSchemeList>(pointLists)) {
                dbSchemes.AddRange(from r in uow.Query<DbMeasureSchemeListItem>().Where(r => r.MeasureSchemeListId == dbPointList).ToArray()
                  where StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id)
                  select r.MeasureSchemeId.SchemeId);
              }
            }

            // Directly selected points are merged with the list contents. Null entries returned
            // for the keys are skipped.
            if (points != null && points.Length > 0)
              dbSchemes.AddRange(from r in uow.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, points, true).Cast<DbMeasureScheme>()
                where r != null && StatusInfo.IsAllowedMeasureScheme(r.Id) select r.SchemeId);
          }

          // Each distinct scheme is loaded from database file storage. Schemes that fail to load
          // (null) add no groups; the others add the groups they use for the current measure type.
          foreach (var schemeInfo in (from r in dbSchemes select SchemeInfo.Load(FileStore.FromDatabase(r))).Where(r => r != null)) {
            unions.AddRange(from r in schemeInfo.GetUsedMeasureUnitGroups(MeasureTypeEnum.Current, true) select r.Type);
          }
        }

        if (sourceEquip == ReportTaskSourceEquip.All || sourceEquip == ReportTaskSourceEquip.Selected) {
          var dbEquipTypes = new HashSet<EquipTypeCodeEnum>();

          if (sourceEquip == ReportTaskSourceEquip.All) {
            // Only equipment type codes are kept, so many devices of one type are scanned once.
            dbEquipTypes.AddRange((from r in uow.Query<DbEquip>().ToHashSet()
              where StatusInfo.IsAllowedEquip(r.Id)
              select (EquipTypeCodeEnum) r.EquipTypeId.Code).ToHashSet());
          } else if (sourceEquip == ReportTaskSourceEquip.Selected) {
            if (equipLists != null && equipLists.Length > 0) {
              foreach (var dbEquipList in uow.GetObjectsByKeys<DbEquipList>(equipLists)) {
                dbEquipTypes.AddRange((from r in uow.Query<DbEquipListItem>().Where(r => r.EquipListId == dbEquipList).ToArray()
                  where StatusInfo.IsAllowedEquip(r.EquipId.Id)
                  select (EquipTypeCodeEnum) r.EquipId.EquipTypeId.Code));
              }
            }

            if (equips != null && equips.Length > 0)
              dbEquipTypes.AddRange((from r in uow.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, equips, true).Cast<DbEquip>()
                where r != null && StatusInfo.IsAllowedEquip(r.Id) select (EquipTypeCodeEnum) r.EquipTypeId.Code));
          }

          // Maps each type code to its equipment type, then to that type's archive table for the
          // requested archive type. Codes with no type and types with no such table are dropped
          // before their groups are collected.
          foreach (var tableInfo in (from r in dbEquipTypes select EquipTypeHelper.FindEquipType(r))
            .Where(r => r != null)
            .Select(r => r.FindArchiveTable(archiveType))
            .Where(r => r != null)) {
            unions.AddRange(from r in tableInfo.GetUsedMeasureUnitGroups(true) select r.Type);
          }
        }

        // RawData is never offered as a unit group, even when a source uses it.
        unions.Remove(MeasureUnitGroupTypeEnum.RawData);
        var groups = MeasureUnitHelper.MeasureUnitGroups;
        // The intersection is lazy, but both inputs are in-memory sets, so it is safe to enumerate
        // after the unit of work is disposed. The order follows the keys of MeasureUnitGroups.
        return groups.Keys.Intersect(unions);
      }
    }

    /// <summary>
    /// Maps each used group, as its integer value in string form, to the integer type of its base
    /// unit. For example, group 3 gives the key "3" with that group's base unit type. Unlike Task,
    /// it ignores any stored choice.
    /// </summary>
    public JObject Measures(int[] points, int[] pointLists, int[] equips, int[] equipLists, ArchiveTypeEnum archiveType,
      ReportTaskSourceEquip sourceEquip, ReportTaskSourceMeasureScheme sourcePoint) {
      var unions = MuGroups(points, pointLists, equips, equipLists, archiveType, sourceEquip, sourcePoint);

      var res = new JObject();
      foreach (var union in unions) {
        res[((int) union).ToString()] = (int) MeasureUnitHelper.MeasureUnitGroups[union].BaseMeasureUnit.Type;
      }

      return res;
    }

    /// <summary>
    /// Returns an empty JObject when no task has this id.
    /// </summary>
    public JObject Task(int id) {
      var res = new JObject();

      using (var uow = VspClient.CreateUnitOfWork()) {
        var task = uow.Query<DbReportTask>().FirstOrDefault(r => r.Id == id);

        if (task != null) {
          // Stored spans use the invariant "c" format. Only the Hours and Minutes parts reach the
          // JSON, so "1.02:30:00" is sent as 2 hours and 30 minutes.
          var contractTimeSpan = task.PeriodTimeSpan != null
            ? TimeSpan.ParseExact(task.PeriodTimeSpan, "c", CultureInfo.InvariantCulture)
            : ContractTimeInfo.Default.TimeSpan;
          var waitTimeNext = task.RunDataWaitTimeSpan != null
            ? TimeSpan.ParseExact(task.RunDataWaitTimeSpan, "c", CultureInfo.InvariantCulture)
            : new TimeSpan(08, 00, 00);
          var waitTimeFinish = task.RunTimeSpan != null
            ? TimeSpan.ParseExact(task.RunTimeSpan, "c", CultureInfo.InvariantCulture)
            : new TimeSpan(08, 00, 00);

          // Equipment without a connection group gets connectionGroupType 0 further down.
          var dbEquips = from r in uow.Query<DbReportTaskEquip>().Where(r => r.ReportTaskId == task).ToArray()
            where StatusInfo.IsAllowedEquip(r.EquipId.Id)
            select r.EquipId;
          // These queries are deferred over loaded arrays or sets. Each is enumerated twice, once
          // for the MuGroups ids and once for the JSON, and the permission filter runs again each
          // time.
          var dbEquipLists = from r in uow.Query<DbReportTaskEquipList>().Where(r => r.ReportTaskId == task).ToArray()
            where StatusInfo.IsAllowedEquipList(r.EquipListId.Id)
            select r.EquipListId;
          var dbPoints = from r in uow.Query<DbReportTaskMeasureScheme>().Where(r => r.ReportTaskId == task).ToHashSet()
            where StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id)
            select r.MeasureSchemeId;
          var dbPointLists = (from r in uow.Query<DbReportTaskMeasureSchemeList>().Where(r => r.ReportTaskId == task).ToHashSet()
            where StatusInfo.IsAllowedMeasureSchemeList(r.MeasureSchemeListId.Id)
            select r.MeasureSchemeListId);
          // Mailing recipients are not permission-filtered, matching Save, which replaces them in
          // full.
          var dbUsers = from r in uow.Query<DbReportTaskMailingItem>().Where(r => r.ReportTaskId == task).ToHashSet()
            select r.UserId;

          // Recomputes the groups from the stored links, the stored source modes and the archive
          // type derived from DataSource. MuGroups opens its own unit of work and reloads the
          // objects by id.
          var unions = MuGroups(dbPoints.Select(r => r.Id).ToArray(), dbPointLists.Select(r => r.Id).ToArray(), dbEquips.Select(r => r.Id).ToArray(),
            dbEquipLists.Select(r => r.Id).ToArray(), GetArchiveType((ReportDataSourceEnum) task.DataSource),
            (ReportTaskSourceEquip) task.SourceEquip, (ReportTaskSourceMeasureScheme) task.SourceMeasureScheme);

          var taskMus = task.GetMeasureUnits();

          var measures = new JObject();
          foreach (var union in unions) {
            // A unit chosen for the task wins; otherwise the group's base unit is used, so every
            // used group gets a value.
            measures[((int) union).ToString()] = (int) (taskMus.ContainsKey(union) ? taskMus[union].Type : MeasureUnitHelper.MeasureUnitGroups[union].BaseMeasureUnit.Type);
          }

          // Seasons is read as flags (Save writes winter as 1 and summer as 2). Missing run
          // settings default to period 2, month 1 and day 1. A missing contract month or day falls
          // back to ContractTimeInfo.Default.
          res = new JObject {
            ["id"] = task.Id, ["name"] = task.Name, ["active"] = task.Active, ["timeStart"] = task.TimeStart,
            ["timeEnd"] = task.TimeEnd,
            ["winter"] = ((SeasonTypeEnum) task.Seasons).HasFlag(SeasonTypeEnum.Winter),
            ["summer"] = ((SeasonTypeEnum) task.Seasons).HasFlag(SeasonTypeEnum.Summer),
            ["archiveType"] = (int) GetArchiveType((ReportDataSourceEnum) task.DataSource), ["periodType"] = task.PeriodType,
            ["contractMonth"] = task.PeriodMonth ?? ContractTimeInfo.Default.Month, ["contractDay"] = task.PeriodDay ?? ContractTimeInfo.Default.Day,
            ["contractHours"] = contractTimeSpan.Hours, ["contractMinutes"] = contractTimeSpan.Minutes,
            ["runType"] = task.RunType, ["runDataWait"] = !task.RunDataWaitTimeSpan.IsNullOrWhiteSpace(),
            ["runDataHours"] = waitTimeNext.Hours, ["runDataMinutes"] = waitTimeNext.Minutes,
            ["runPeriod"] = task.RunPeriod ?? 2, ["runMonth"] = task.RunMonth ?? 1, ["runDay"] = task.RunDay ?? 1,
            ["runHours"] = waitTimeFinish.Hours, ["runMinutes"] = waitTimeFinish.Minutes,
            ["timeType"] = task.TimeType,
            ["idle"] = task.EnableCalcWhenIdle, ["amt"] = task.AverageMassTemperature, ["addEmptyRows"] = task.AddEmptyRows,
            ["sourceEquip"] = task.SourceEquip,
            ["sourcePoint"] = task.SourceMeasureScheme,
            ["isMailingEnabled"] = task.IsMailingEnabled,
            ["mailingSubject"] = task.MailingSubject,
            ["mailingFileFormat"] = task.MailingFileFormat,
            ["mailingAllowZip"] = task.MailingAllowZip,
            ["equips"] = new JArray(from r in dbEquips select new JObject {
              // connectionGroupType follows the same rule as in Equips.
              ["id"] = r.Id, ["type"] = (int) ObjectType.Equip,
              ["connectionGroupType"] = r.GroupConnectionId != null
                ? (int) ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum) r.GroupConnectionId.Type].Group.Type
                : 0,
              ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetEquipCommonStatus(r.Id)), ["name"] = r.FullName
            }),
            ["equipLists"] = JArray.FromObject(from r in dbEquipLists select new JObject {
              ["id"] = r.Id, ["type"] = (int) ObjectType.EquipList,
              ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetEquipListCommonStatus(r.Id)), ["name"] = r.Name
            }),
            ["points"] = new JArray(from r in dbPoints select new JObject {
              ["id"] = r.Id, ["type"] = (int) ObjectType.MeasureScheme,
              ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(r.Id)), ["systemType"] = r.SchemeId.SystemType,
              ["name"] = r.FullName
            }),
            ["pointLists"] = JArray.FromObject(from r in dbPointLists select new JObject {
              ["id"] = r.Id, ["type"] = (int) ObjectType.MeasureSchemeList,
              ["state"] = (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeListCommonStatus(r.Id)), ["name"] = r.Name
            }),
            ["measures"] = measures,
            ["users"] = new JArray(from r in dbUsers select new JObject {["id"] = r.Id, ["type"] = (int) ObjectType.User, ["desc"] = r.Note, ["name"] = r.FullName}),
          };
        }
      }

      return res;
    }

    /// <summary>
    /// Runs the whole save on a thread-pool thread inside one unit of work. No change is stored
    /// unless the commit at the end is reached.
    /// </summary>
    public async Task Save(ReportTask reportTask) {
      await System.Threading.Tasks.Task.Run(() => {
        using (var uow = VspClient.CreateUnitOfWork()) {
          // A null Id creates a new task. The source defaults set here are overwritten below from
          // the request.
          var task = reportTask.Id == null
            ? new DbReportTask(uow) {SourceEquip = 1, SourceMeasureScheme = 1}
            : uow.Query<DbReportTask>().FirstOrDefault(r => r.Id == reportTask.Id);

          task.Name = reportTask.Name;
          task.Active = reportTask.Active;
          // TimeStart must have a value, or .Value throws InvalidOperationException. Both dates
          // are cut to midnight with .Date. A null TimeEnd clears the end date.
          task.TimeStart = UnixTimeStampToDateTime(reportTask.TimeStart.Value).Date;
          task.TimeEnd = reportTask.TimeEnd == null ? null : UnixTimeStampToDateTime(reportTask.TimeEnd.Value).Date;
          // Bit 1 is winter and bit 2 is summer, so both seasons store 3 and neither stores 0.
          task.Seasons = (reportTask.Winter ? 1 : 0) + (reportTask.Summer ? 2 : 0);
          task.DataSource = (int) ReportHelper.GetReportDataSource(reportTask.ArchiveType);
          task.PeriodType = reportTask.PeriodType;
          task.PeriodDay = reportTask.ContractDay;
          task.PeriodMonth = reportTask.ContractMonth;
          // Missing hours or minutes count as 0. For example, 7 hours and 5 minutes is stored as
          // "07:05:00", which Task parses back.
          task.PeriodTimeSpan = new TimeSpan(reportTask.ContractHours ?? 0, reportTask.ContractMinutes ?? 0, 0).ToString("c", CultureInfo.InvariantCulture);
          task.RunType = (int) reportTask.RunType;
          task.TimeType = (int) reportTask.TimeType;
          task.EnableCalcWhenIdle = reportTask.Idle;
          task.AverageMassTemperature = reportTask.Amt;
          task.AddEmptyRows = reportTask.AddEmptyRows;
          task.MailingFileFormat = (int) reportTask.MailingFileFormat;
          task.IsMailingEnabled = reportTask.IsMailingEnabled;
          task.MailingSubject = reportTask.MailingSubject;
          task.MailingAllowZip = reportTask.MailingAllowZip;

          // A null list becomes an empty array, stored as an empty MeasureUnits element. Each
          // entry is read as a pair [group, type] and needs at least two elements.
          if (reportTask.Measures == null) reportTask.Measures = new int[][] { };
          task.MeasureUnits = new XElement("MeasureUnits", from r in reportTask.Measures
            select new XElement("MeasureUnit", new XAttribute("Group", r[0].ToString()), new XAttribute("Type", r[1].ToString()))).ToString();
          task.SourceEquip = (int) reportTask.SourceEquip;
          task.SourceMeasureScheme = (int) reportTask.SourcePoint;

          // Only the fields for the chosen run type are written. The fields of the other run type
          // keep their previous values.
          switch (reportTask.RunType) {
            case ReportTaskRunTypeEnum.AfterDataAcquisition: {
              // When waiting is off the span is stored as null, which Task reads back as
              // runDataWait false.
              task.RunDataWaitTimeSpan =
                !reportTask.RunDataWait
                  ? null
                  : new TimeSpan(reportTask.RunDataHours ?? 0, reportTask.RunDataMinutes ?? 0, 0)
                    .ToString("c", CultureInfo.InvariantCulture);
              break;
            }
            case ReportTaskRunTypeEnum.AtTime: {
              task.RunPeriod = (int) reportTask.RunPeriod;
              task.RunTimeSpan =
                new TimeSpan(reportTask.RunHours ?? 0, reportTask.RunMinutes ?? 0, 0)
                  .ToString("c", CultureInfo.InvariantCulture);
              // The run day is kept only for Hour and One archives, and the run month only for
              // One. Otherwise they are cleared to null. A missing value defaults to 1.
              task.RunDay = reportTask.ArchiveType == ArchiveTypeEnum.Hour ||
                            reportTask.ArchiveType == ArchiveTypeEnum.One ? reportTask.RunDay ?? 1 : null;
              task.RunMonth = reportTask.ArchiveType == ArchiveTypeEnum.One ? reportTask.RunMonth ?? 1 : null;
              break;
            }
          }

          // Link rows (equipment, lists, points, point lists, mail recipients) are synced for both
          // new and existing tasks; a new task has no existing link rows yet.
          {
            var taskEquips = uow.Query<DbReportTaskEquip>().Where(r => r.ReportTaskId.Id == task.Id).ToArray();
            var dbEquips = reportTask.Equips != null
              ? uow.GetObjectsByKeys<DbEquip>(reportTask.Equips)
              : new List<DbEquip>();
            // Drops link rows the current user may access whose target is absent from the request,
            // including every such row when the request list is null or empty.
            foreach (var reportTaskEquip in taskEquips.Where(r => !dbEquips.Contains(r.EquipId) && StatusInfo.IsAllowedEquip(r.EquipId.Id))) reportTaskEquip.Delete();
            // Adds links only for requested targets that are not yet linked, are not null and are
            // permitted. Existing links to targets the user may not access are neither added nor
            // deleted, so they survive the save.
            foreach (var dbEquip in dbEquips.Except(from r in taskEquips select r.EquipId)
                       .Where(r => r != null && StatusInfo.IsAllowedEquip(r.Id))) {
              new DbReportTaskEquip(uow) {ReportTaskId = task, EquipId = dbEquip};
            }

            // Equipment lists use the same delete-then-add sync as equipment.
            var taskEquipLists = uow.Query<DbReportTaskEquipList>().Where(r => r.ReportTaskId.Id == task.Id)
              .ToArray();
            var dbEquipLists = reportTask.EquipLists != null
              ? uow.GetObjectsByKeys<DbEquipList>(reportTask.EquipLists)
              : new List<DbEquipList>();
            foreach (var reportTaskEquipList in taskEquipLists.Where(r => !dbEquipLists.Contains(r.EquipListId) && StatusInfo.IsAllowedEquipList(r.EquipListId.Id))) reportTaskEquipList.Delete();
            foreach (var dbEquipList in dbEquipLists.Except(from r in taskEquipLists select r.EquipListId)
                       .Where(r => r != null && StatusInfo.IsAllowedEquipList(r.Id))) {
              new DbReportTaskEquipList(uow) {ReportTaskId = task, EquipListId = dbEquipList};
            }

            // Measure schemes use the same sync.
            var taskMeasureSchemes = uow.Query<DbReportTaskMeasureScheme>().Where(r => r.ReportTaskId.Id == task.Id)
              .ToArray();
            var dbPoints = reportTask.Points != null
              ? uow.GetObjectsByKeys<DbMeasureScheme>(reportTask.Points)
              : new List<DbMeasureScheme>();
            foreach (var reportTaskMeasureScheme in taskMeasureSchemes.Where(r => !dbPoints.Contains(r.MeasureSchemeId) && StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id))) reportTaskMeasureScheme.Delete();
            foreach (var dbMeasureScheme in dbPoints.Except(from r in taskMeasureSchemes select r.MeasureSchemeId)
                       .Where(r => r != null && StatusInfo.IsAllowedMeasureScheme(r.Id))) {
              new DbReportTaskMeasureScheme(uow) {ReportTaskId = task, MeasureSchemeId = dbMeasureScheme};
            }

            // Measure scheme lists use the same sync.
            var taskMeasureSchemeLists =
              uow.Query<DbReportTaskMeasureSchemeList>().Where(r => r.ReportTaskId.Id == task.Id).ToArray();
            var dbPointLists = reportTask.PointLists != null
              ? uow.GetObjectsByKeys<DbMeasureSchemeList>(reportTask.PointLists)
              : new List<DbMeasureSchemeList>();
            foreach (var reportTaskMeasureSchemeList in taskMeasureSchemeLists.Where(r => !dbPointLists.Contains(r.MeasureSchemeListId) && StatusInfo.IsAllowedMeasureSchemeList(r.MeasureSchemeListId.Id))) reportTaskMeasureSchemeList.Delete();
            foreach (var dbMeasureSchemeList in dbPointLists.Except(from r in taskMeasureSchemeLists select r.MeasureSchemeListId)
                       .Where(r => r != null && StatusInfo.IsAllowedMeasureSchemeList(r.Id))) {
              new DbReportTaskMeasureSchemeList(uow)
                {ReportTaskId = task, MeasureSchemeListId = dbMeasureSchemeList};
            }

            var taskMailingItems = uow.Query<DbReportTaskMailingItem>().Where(r => r.ReportTaskId.Id == task.Id)
              .ToArray();
            var dbUsers = reportTask.Users != null
              ? uow.GetObjectsByKeys<DbUser>(reportTask.Users)
              : new List<DbUser>();
            // Recipients are not permission-checked, so the request's user list replaces the
            // stored one in full.
            foreach (var reportTaskMailingItem in taskMailingItems.Where(r => !dbUsers.Contains(r.UserId))) reportTaskMailingItem.Delete();
            foreach (var dbUser in dbUsers.Except(from r in taskMailingItems select r.UserId)) {
              new DbReportTaskMailingItem(uow) {ReportTaskId = task, UserId = dbUser};
            }
          }

          // Saves the task fields and all link changes together.
          uow.CommitChanges();
        }
      });
    }

    /// <summary>
    /// Converts a stored report data source to the archive type used by MuGroups and the editor.
    /// Day maps to One, and any unlisted value falls back to RawData.
    /// </summary>
    ArchiveTypeEnum GetArchiveType(ReportDataSourceEnum reportDataSource) {
      switch (reportDataSource) {
        case ReportDataSourceEnum.Minutes:
          return ArchiveTypeEnum.Minute;
        case ReportDataSourceEnum.Hour:
          return ArchiveTypeEnum.Hour;
        case ReportDataSourceEnum.Day:
          return ArchiveTypeEnum.One;
        default:
          return ArchiveTypeEnum.RawData;
      }
    }

    /// <summary>
    /// Loads the tasks by id and passes them to VspClient, which collects the objects to delete and
    /// removes them. The success text is set only if that finishes; any exception is rethrown to
    /// the caller.
    /// </summary>
    public Result Delete(int[] ids) {
      var res = new Result { Title = "Удаление заданий" };
      try {
        using (var uow = VspClient.CreateUnitOfWork()) {
          var dbTasks = uow.GetObjectsByKey(VspDataHelper.XpoClasses.DbReportTask, ids, true).Cast<DbReportTask>();
          VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(dbTasks));

          res.Text = "Задания были успешно удалены.";
          return res;
        }
      } catch (Exception ex) {
        throw;
      }
    }
  }
}
