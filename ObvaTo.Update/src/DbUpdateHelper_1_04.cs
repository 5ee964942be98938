/*
 * Moves stored time values toward UTC in two passes of WorkStep. After triggers and keys are
 * removed, MakeUpdate replaces two local-time columns with UTC columns, shifting them by the
 * server offset read from the session. A SystemMessage column is then dropped and
 * SystemMessageStatus.Data is reshaped. After triggers and keys are recreated, every EquipProperty
 * row is loaded into one UnitOfWork. Time texts in selected properties are rewritten in the offset
 * format through GetDateTimeOffset, two misspelled property names are corrected, and all changes
 * are committed together.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_04 : DbUpdateHelper
    {
        private const string VspDateTimeFormat = "dd.MM.yyyy HH:mm:ss";
        /// <summary>
        /// Output format: the local-format text followed by a literal UTC and the offset, so an
        /// offset of +03:00 ends the text with " UTC+03:00".
        /// </summary>
        private const string VspDateTimeOffsetFormat = "dd.MM.yyyy HH:mm:ss \"UTC\"zzz";

        public DbUpdateHelper_1_04(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 4))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            DBTable dbTable = null;
            DateTimeOffset sysTimeDif;
            ReflectionDictionary dictionary = new ReflectionDictionary();
            using (var layer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider))
            using (var session = new Session(layer))
            {
                switch (step)
                {
                    case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
                        {
                            sysTimeDif = session.GetSystemTimeOffset();
                            MakeUpdate(layer, "SystemMessageStatus", "TimeReceivedUtc", "TimeReceived", sysTimeDif);
                            MakeUpdate(layer, "SystemMessageUser", "TimeConfirmUtc", "TimeConfirm", sysTimeDif);
                            DropColumn("SystemMessage", "TimeReceived");
                            UpdateColumn("SystemMessageStatus", "Data", DBColumnType.ByteArray, true, 30);
                            break;
                        }
                    case SyncOperationStepEnum.AfterCreateTriggersAndKeys:
                        {
                            sysTimeDif = session.GetSystemTimeOffset();
                            dbTable = SyncInfo.ExistDbTables["EquipProperty"];
                            using (var unitOfWork = new UnitOfWork(layer))
                            {
                                var classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(dbTable);
                                // Loaded with no filter, sorting or limit, and turned into an
                                // array before the loop, which deletes some of the items.
                                var equipPropertys = unitOfWork.GetObjects(classInfo, null, null, 0, true, true).Cast<XPBaseObject>().ToArray();
                                foreach (var item in equipPropertys)
                                {
                                    string@equipPropertyName = (string)item.GetMemberValue("Name");
                                    string@equipPropertyValue = (string)item.GetMemberValue("Value");
                                    // Blank values skip both value branches, so a blank
                                    // LastPollDataStartTime is neither deleted nor emptied. The
                                    // else-if below pairs with the name test, not with this check.
                                    if (!StringHelper.IsNullOrWhiteSpace(@equipPropertyValue))
                                        if (equipPropertyName.StartsWith("PollDataTableStatistic") || equipPropertyName.StartsWith("LastPollDataPresentInfo"))
                                        {
                                            // XElement.Parse throws on text that is not XML. That
                                            // exception leaves WorkStep before CommitChanges, so
                                            // no row from this pass is saved.
                                            var xe = XElement.Parse(@equipPropertyValue);
                                            if (xe.Attribute("CreatedTime") != null)
                                            {
                                                DateTimeOffset? tm = GetDateTimeOffset(xe.Attribute("CreatedTime").Value, sysTimeDif.Offset);
                                                // The attribute is written back only when the
                                                // formatted text differs, so a CreatedTime already
                                                // in the offset format leaves the row untouched.
                                                if (tm.HasValue)
                                                    if (tm.Value.ToString(VspDateTimeOffsetFormat, CultureInfo.InvariantCulture) != xe.Attribute("CreatedTime").Value)
                                                    {
                                                        xe.Attribute("CreatedTime").Value = tm.Value.ToString(VspDateTimeOffsetFormat, CultureInfo.InvariantCulture);
                                                        item.SetMemberValue("Value", xe.ToString());
                                                    }
                                            }
                                        }
                                        else if (equipPropertyName == "LastPollDataStartTime" || equipPropertyName == "PollDataControlStatistic.AutoReguest.LastTime")
                                        {
                                            // Example with server offset +03:00: a plain
                                            // local-format value keeps its clock time and gains "
                                            // UTC+03:00". An unparseable value deletes a
                                            // LastPollDataStartTime row but only empties the value
                                            // of the AutoReguest.LastTime row.
                                            var dtOff = GetDateTimeOffset(@equipPropertyValue, sysTimeDif.Offset);
                                            if (!dtOff.HasValue)
                                            {
                                                if (equipPropertyName == "LastPollDataStartTime")
                                                    item.Delete();
                                                else
                                                    item.SetMemberValue("Value", string.Empty);
                                            }
                                            else
                                            {
                                                if (dtOff.Value.ToString(VspDateTimeOffsetFormat, CultureInfo.InvariantCulture) != @equipPropertyValue)
                                                    item.SetMemberValue("Value", dtOff.Value.ToString(VspDateTimeOffsetFormat, CultureInfo.InvariantCulture));
                                            }
                                        }
                                    // The rename comes after the value handling, which matches on
                                    // the old spelling held in equipPropertyName. It also runs for
                                    // blank values.
                                    if (equipPropertyName == "PollDataControlStatistic.AutoReguest.Count")
                                        item.SetMemberValue("Name", "PollDataControlStatistic.AutoRequest.Count");
                                    else if (equipPropertyName == "PollDataControlStatistic.AutoReguest.LastTime")
                                        item.SetMemberValue("Name", "PollDataControlStatistic.AutoRequest.LastTime");
                                }
                                unitOfWork.CommitChanges();
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Adds the UTC column only when it is absent: it is created nullable, filled, then made
        /// non-nullable. If the source column exists, filling needs the MSSQL provider. If the
        /// source column is absent, every row gets the UtcDateTime of the passed offset value. The
        /// source column is dropped even when the target already existed.
        /// </summary>
        private void MakeUpdate(VspSimpleDataLayer layer, string tableName, string field, string sourceField, DateTimeOffset systemDateTimeOffset)
        {
            if (!ExistColumn(tableName, field))
            {
                CreateColumn(tableName, field, DBColumnType.DateTime, true, 0, false);
                using (var session = new Session(layer))
                {
                    // Example: with offset +03:00 the parameter is -180 minutes, so a stored 12:00
                    // becomes 09:00.
                    if (ExistColumn(tableName, sourceField))
                        if (SyncInfo.Provider is VspMSSqlConnectionProvider)
                            session.ExecuteNonQuery(
                                $"UPDATE {tableName} SET {field} = DATEADD(minute, @diffMinute, {sourceField})",
                                new[] {"@diffMinute"}, new object[] {-systemDateTimeOffset.Offset.TotalMinutes});
                        else throw new Exception("Провайдер не поддерживается.");
                    else
                        session.Update(layer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName])
                            , field, systemDateTimeOffset.UtcDateTime, null);
                }
                // Nullability is tightened only after the fill above has given the rows a value.
                UpdateColumn(tableName, field, DBColumnType.DateTime, false, 0);
            }
            DropColumn(tableName, sourceField);
        }

        /// <summary>
        /// Text already in the offset format is returned as parsed. Otherwise the plain format is
        /// parsed and the offset attached, provided GetAllowAddSpan approves shifting that time by
        /// -offset. Blank or unmatched text yields null. DateTimeStyles.None leaves the parsed
        /// DateTime unspecified in kind, and the DateTimeOffset constructor accepts that kind with
        /// any offset.
        /// </summary>
        private DateTimeOffset? GetDateTimeOffset(string value, TimeSpan offset)
        {
            if (StringHelper.IsNullOrWhiteSpace(value)) return null;
            if (DateTimeOffset.TryParseExact(value, VspDateTimeOffsetFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset dateTimeOffset))
                return dateTimeOffset;
            if (DateTime.TryParseExact(value, VspDateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime)
                && VspCommonHelper.GetAllowAddSpan(dateTime, -offset)) return new DateTimeOffset(dateTime, offset);
            return null;
        }
    }
}
