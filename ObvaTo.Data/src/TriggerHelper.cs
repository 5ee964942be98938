/*
 * Builds DbTrigger descriptions and says which tables get triggers. Both public builders call
 * GetDbTriggerInternal. Only triggers with no object type and no poll data collect fields from
 * VspDataHelper and the keys ForeignKeyHelper marks as Trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;
using ObvaTo.Data;


namespace ObvaTo.Data
{
    public class TriggerHelper
    {
        /// <summary>
        /// True unless the table's name is in VspDataHelper.SkipEventsForTables.
        /// </summary>
        public static bool TableHasTrigger(DBTable table)
        {
            return !VspDataHelper.SkipEventsForTables.Contains(table.Name);
        }


        public static DbTrigger GetDbTriggerOfDefineTable(DBTable table, TypeTriggerEnum typeTrigger, IList<DBTable> tables)
        {
            return GetDbTriggerInternal(table, typeTrigger, tables, SystemMessageObjectTypeEnum.Unknown, PollDataTypeEnum.None);
        }

        public static DbTrigger GetDbTriggerOfDataTable(DBTable table, TypeTriggerEnum typeTrigger, SystemMessageObjectTypeEnum objectType, PollDataTypeEnum pollDataType)
        {
            return GetDbTriggerInternal(table, typeTrigger, null, objectType, pollDataType);
        }

        private static DbTrigger GetDbTriggerInternal(DBTable table, TypeTriggerEnum typeTrigger, IList<DBTable> tables, SystemMessageObjectTypeEnum objectType, PollDataTypeEnum pollDataType)
        {
            DbTrigger rez = new DbTrigger();
            rez.TableName = table.Name;
            rez.Type = typeTrigger;
            rez.PollData = pollDataType;
            rez.PollDataObjectType = objectType;


            // Any other object type or poll type gives a trigger that holds only the four values
            // set above.
            if (objectType == SystemMessageObjectTypeEnum.Unknown && pollDataType == PollDataTypeEnum.None)
            {
                HashSet<string> fields = null;
                if (VspDataHelper.TriggerFields.TryGetValue(table.Name, out fields))
                {
                    rez.Fields.AddRange(fields);
                }
                // Outgoing keys are checked for each trigger type whose enum value is not above
                // UPDATE's.
                if ((int)typeTrigger <= (int)TypeTriggerEnum.UPDATE)
                {
                    // проверить ссылки для данной таблицы
                    foreach (var key in table.ForeignKeys)
                    {
                        ForeignKeyInfo info = ForeignKeyHelper.GetForeiginKeyInfo(table, key);

                        if (info.Type == ForeignKeyType.Trigger)
                        {
                            // Records only the first key column, so each restriction names one
                            // referenced table and one column.
                            rez.Restrictions.Add(new DbTriggerRestriction(key.PrimaryKeyTable, key.Columns[0]));
                        }
                    }
                }
                if (typeTrigger == TypeTriggerEnum.DELETE)
                {
                    // проверить все таблицы на ссылки на эту
                    foreach (var dbt in tables)
                    {
                        // tables must not be null here, since it is looped over; only
                        // trigger-marked keys that point at this table add entries, each carrying
                        // its OnDelete rule.
                        foreach (var key in dbt.ForeignKeys.Where(it => it.PrimaryKeyTable == table.Name))
                        {
                            ForeignKeyInfo info = ForeignKeyHelper.GetForeiginKeyInfo(dbt, key);

                            if (info.Type == ForeignKeyType.Trigger)
                            {
                                rez.OnDeletes.Add(new DbTriggerOnDelete(dbt.Name, key.Columns[0], info.OnDelete));
                            }
                        }
                    }
                }
            }
            return rez;
        }
    }
}
