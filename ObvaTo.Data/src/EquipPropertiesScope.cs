/*
 * Ties the generic property-scope logic to one DbEquip. Its property rows are DbEquipProperty
 * records linked to that equipment, read by name prefix and created already attached to it. The
 * base class decides which rows to read, delete or add, while this class supplies only the query
 * and the row factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class EquipPropertiesScope : PropertiesScope
    {
        public const string EquipTypeSpecified = "Specified";

        public const string LastPollDataStartTime = "LastPollDataStartTime";
        public const string LastPollDataEquipSettings = "LastPollDataEquipSettings";
        public const string LastEquipTimeUtcOffset = "LastEquipTimeUtcOffset";
        public const string LastEquipPollDataSource = "LastEquipPollDataSource";

        public const string ExpVolumeSensorSettings = "ExpVolumeSensorSettings";

        public DbEquip Equip { get; private set; }

        public EquipPropertiesScope(DbEquip equip, string scope, bool removeNotExistProperties)
            : base(scope, removeNotExistProperties)
        {
            if (equip == null)
                throw new ArgumentNullException("equip");

            Equip = equip;
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // Equipment not yet stored in the session can have no property rows, so the query is
            // skipped and an empty list is returned.
            if (session.IsNewObject(Equip))
                return new List<IBaseProperty>();
            // The prefix test has no dot, so a scope of "Last" would match every name starting
            // with those letters, including "LastPollDataStartTime".
            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbEquipProperty>().Where(c => c.EquipId == Equip && c.Name.StartsWith(Scope)).ToList().OfType<IBaseProperty>().ToList();
            return session.Query<DbEquipProperty>().Where(c => c.EquipId == Equip).ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            // Only the owner link is set here; the base Save assigns Name and Value afterwards.
            return new DbEquipProperty(session) { EquipId = Equip };
        }
    }
}
