/*
 * Bundles five values that travel together: a measure scheme, an equipment record, equipment
 * settings, an archive time span and a table description. The constructor stores each one as
 * given. Private setters keep any holder from replacing them afterwards.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Runtime.CompilerServices;
    using ObvaTo.Data.SpDef;

    public class ReportPrepareInfo
    {
        /// <summary>
        /// No argument is checked, so a null is stored as is and shows up only when a reader uses
        /// that property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportPrepareInfo(DbMeasureScheme dbMeasureScheme, DbEquip dbEquip, EquipSettingsInfo equipSettingsInfo, ArchiveTimeSpan span, TableInfo tableInfo)
        {
            this.DbMeasureScheme = dbMeasureScheme;
            this.DbEquip = dbEquip;
            this.EquipSettingsInfo = equipSettingsInfo;
            this.Span = span;
            this.TableInfo = tableInfo;
        }

        public DbMeasureScheme DbMeasureScheme
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.dbMeasureScheme;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.dbMeasureScheme = value;
            }
        }

        public DbEquip DbEquip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.dbEquip;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.dbEquip = value;
            }
        }

        public EquipSettingsInfo EquipSettingsInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.equipSettingsInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.equipSettingsInfo = value;
            }
        }

        public ArchiveTimeSpan Span
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.span;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.span = value;
            }
        }

        public TableInfo TableInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tableInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.tableInfo = value;
            }
        }

        /// <summary>
        /// Each backing field is written exactly once, by its private setter during construction.
        /// </summary>
        private DbMeasureScheme dbMeasureScheme;
        private DbEquip dbEquip;
        private EquipSettingsInfo equipSettingsInfo;
        private ArchiveTimeSpan span;
        private TableInfo tableInfo;
    }
}
