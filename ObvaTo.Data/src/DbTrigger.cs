/*
 * Plain data holders that describe a database trigger: its name, table, type, poll settings and
 * the fields it covers, plus restriction pairs of table and field and on-delete actions that pair
 * a table and field with a foreign-key rule. The three lists start empty and can be filled but not
 * replaced from outside.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class DbTrigger
    {
        public string Name { get; set; }
        public string TableName { get; set; }
        /// <summary>
        /// A trigger counts as Unknown until a type is assigned.
        /// </summary>
        public TypeTriggerEnum Type { get; set; } = TypeTriggerEnum.Unknown;
        public PollDataTypeEnum PollData { get; set; }
        /// <summary>
        /// The private setter keeps one list per trigger, so callers add to it rather than swapping
        /// it out.
        /// </summary>
        public List<DbTriggerRestriction> Restrictions { get; private set; } = new List<DbTriggerRestriction>();
        public List<DbTriggerOnDelete> OnDeletes { get; private set; } = new List<DbTriggerOnDelete>();
        public List<string> Fields { get; private set; } = new List<string>();
        public SystemMessageObjectTypeEnum PollDataObjectType { get; set; }
    }

    public class DbTriggerOnDelete
    {
        public string Table { get; set; }
        public string Field { get; set; }
        public FkRule Rule { get; set; }

        public DbTriggerOnDelete(string table, string field, FkRule rule)
        {
            Table = table;
            Field = field;
            Rule = rule;
        }
    }

    public class DbTriggerRestriction
    {
        public string Table { get; set; }
        public string Field { get; set; }

        public DbTriggerRestriction(string table, string field)
        {
            Table = table;
            Field = field;
        }
    }
}
