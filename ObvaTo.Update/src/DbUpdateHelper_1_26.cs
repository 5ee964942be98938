/*
 * Brings an existing database's schema up to 1.26.10 during the AfterRemoveTriggersAndKeys sync
 * step. New tables are created only when ExistTable reports them missing. Column changes are gated
 * on SyncInfo.Args.DBVersionOld against rising thresholds, so a database coming from 1.26.0 runs
 * every gated block in order and one from 1.26.9 runs only the last. An XPO Session over
 * SyncInfo.Provider is opened on every call, but only the per-scheme HVS block reads rows through
 * it. That block groups chart channels by scheme to derive the per-scheme table names it alters.
 */
using System;
using System.Data;
using System.Linq;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Metadata;

using ObvaTo.Data;

namespace ObvaTo.Update {
    /// <summary>
    /// Migration helper whose only behaviour is WorkStep; the constructor just hands the
    /// collaborators and the target version to the base helper.
    /// </summary>
    public class DbUpdateHelper_1_26 : DbUpdateHelper {
        /// <summary>
        /// The version passed to the base, 1.26.10, equals the highest threshold tested in
        /// WorkStep, so every gated block below is covered by it.
        /// </summary>
        public DbUpdateHelper_1_26( SyncBase syncBase, SyncWorkInfo syncInfo )
            : base( syncBase, syncInfo, new Version( 1, 26, 10 ) ) { }
        public override void WorkStep( SyncOperationStepEnum step ) {
            // Starts empty; class infos are added to it later from cached table definitions, so
            // XPO never needs persistent classes for these tables.
            ReflectionDictionary dictionary = new ReflectionDictionary( );
            // The data layer and session are created and disposed on every step, even though work
            // happens only for AfterRemoveTriggersAndKeys.
            using( VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists( dictionary, SyncInfo.Provider ) ) {
                using( Session session = new Session( dataLayer ) ) {
                    // Schema changes run only in this step, when triggers and keys are already out
                    // of the way.
                    if( step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys ) {
                        // A result of -1 is taken to mean the old database version is below the
                        // threshold, so this runs only when upgrading from a version lower than
                        // 1.26.1.
                        if( SyncInfo.Args.DBVersionOld.VspCompareTo( new Version( 1, 26, 1 ) ) == -1 ) {
                            // Redefines EquipSettingValue.Value as a string of size 128 with the
                            // flag set to false.
                            UpdateColumn( "EquipSettingValue", "Value", DBColumnType.String, false, 128 );
                        }
                        // The existence guard lets the step be rerun without failing on an already
                        // created table; an existing LoraServer table is left untouched.
                        if( !ExistTable( "LoraServer" ) ) {
                            DBTable dbTableLoraServer = new DBTable( "LoraServer" );
                            // The key column is declared on the table definition before the column
                            // itself is added; CreateTable then builds both together.
                            AddPrimaryKey( dbTableLoraServer, "Id" );
                            // Id is the only column here whose last flag is true, and it is also
                            // the primary key.
                            AddColumn( dbTableLoraServer, "Id", DBColumnType.Int32, false, 0, true );
                            AddColumn( dbTableLoraServer, "SystemNodeId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableLoraServer, "Name", DBColumnType.String, false, 80, false );
                            AddColumn( dbTableLoraServer, "NetworkAddress", DBColumnType.String, false, 80, false );
                            AddColumn( dbTableLoraServer, "NetworkPort", DBColumnType.Int32, false, 80, false );
                            AddColumn( dbTableLoraServer, "UserName", DBColumnType.String, false, 80, false );
                            AddColumn( dbTableLoraServer, "Password", DBColumnType.String, true, 80, false );
                            AddColumn( dbTableLoraServer, "Note", DBColumnType.String, true, 80, false );
                            // Every table created in this method ends with an Int32 RowVersion
                            // column.
                            AddColumn( dbTableLoraServer, "RowVersion", DBColumnType.Int32, false, 0, false );
                            // Nothing is written to the database until CreateTable runs with the
                            // fully described definition.
                            CreateTable( dbTableLoraServer );
                        }
                        // Not version gated, so these two column updates run on every pass through
                        // this step regardless of the old version.
                        UpdateColumn( "GroupConnection", "LoraServerId", DBColumnType.Int32, true, 0 );
                        UpdateColumn( "Equip", "NetworkId", DBColumnType.String, true, 80 );
                        // UserNotification is created first; the five tables after it each carry a
                        // UserNotificationId column pointing at its rows, but no foreign keys are
                        // declared here.
                        if( !ExistTable( "UserNotification" ) ) {
                            DBTable dbTableUserNotification = new DBTable( "UserNotification" );
                            AddPrimaryKey( dbTableUserNotification, "Id" );
                            AddColumn( dbTableUserNotification, "Id", DBColumnType.Int32, false, 0, true );
                            AddColumn( dbTableUserNotification, "UserId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotification, "Name", DBColumnType.String, false, 80, false );
                            AddColumn( dbTableUserNotification, "Active", DBColumnType.Boolean, false, 0, false );
                            AddColumn( dbTableUserNotification, "AllowSendSms", DBColumnType.Boolean, false, 0, false );
                            AddColumn( dbTableUserNotification, "AllowSendEmail", DBColumnType.Boolean, false, 0, false );
                            AddColumn( dbTableUserNotification, "AllowSendRange", DBColumnType.String, false, 50, false );
                            AddColumn( dbTableUserNotification, "SourceEquip", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotification, "SourceMeasureScheme", DBColumnType.String, true, 80, false );
                            AddColumn( dbTableUserNotification, "RowVersion", DBColumnType.Int32, false, 0, false );
                            CreateTable( dbTableUserNotification );
                        }
                        // Each of the following tables has the same shape: Id key, a
                        // UserNotificationId link, one payload or target column, and RowVersion.
                        if( !ExistTable( "UserNotificationMessageType" ) ) {
                            DBTable dbTableUserNotificationMessageType = new DBTable( "UserNotificationMessageType" );
                            AddPrimaryKey( dbTableUserNotificationMessageType, "Id" );
                            AddColumn( dbTableUserNotificationMessageType, "Id", DBColumnType.Int32, false, 0, true );
                            AddColumn( dbTableUserNotificationMessageType, "UserNotificationId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationMessageType, "Type", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationMessageType, "Source", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationMessageType, "Selected", DBColumnType.String, true, 0, false );
                            AddColumn( dbTableUserNotificationMessageType, "RowVersion", DBColumnType.Int32, false, 0, false );
                            CreateTable( dbTableUserNotificationMessageType );
                        }
                        if( !ExistTable( "UserNotificationEquip" ) ) {
                            DBTable dbTableUserNotificationEquip = new DBTable( "UserNotificationEquip" );
                            AddPrimaryKey( dbTableUserNotificationEquip, "Id" );
                            AddColumn( dbTableUserNotificationEquip, "Id", DBColumnType.Int32, false, 0, true );
                            AddColumn( dbTableUserNotificationEquip, "UserNotificationId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationEquip, "EquipId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationEquip, "RowVersion", DBColumnType.Int32, false, 0, false );
                            CreateTable( dbTableUserNotificationEquip );
                        }
                        if( !ExistTable( "UserNotificationEquipList" ) ) {
                            DBTable dbTableUserNotificationEquipList = new DBTable( "UserNotificationEquipList" );
                            AddPrimaryKey( dbTableUserNotificationEquipList, "Id" );
                            AddColumn( dbTableUserNotificationEquipList, "Id", DBColumnType.Int32, false, 0, true );
                            AddColumn( dbTableUserNotificationEquipList, "UserNotificationId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationEquipList, "EquipListId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationEquipList, "RowVersion", DBColumnType.Int32, false, 0, false );
                            CreateTable( dbTableUserNotificationEquipList );
                        }
                        if( !ExistTable( "UserNotificationMeasureScheme" ) ) {
                            DBTable dbTableUserNotificationMeasureScheme = new DBTable( "UserNotificationMeasureScheme" );
                            AddPrimaryKey( dbTableUserNotificationMeasureScheme, "Id" );
                            AddColumn( dbTableUserNotificationMeasureScheme, "Id", DBColumnType.Int32, false, 0, true );
                            AddColumn( dbTableUserNotificationMeasureScheme, "UserNotificationId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationMeasureScheme, "MeasureSchemeId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationMeasureScheme, "RowVersion", DBColumnType.Int32, false, 0, false );
                            CreateTable( dbTableUserNotificationMeasureScheme );
                        }
                        if( !ExistTable( "UserNotificationMeasureSchemeList" ) ) {
                            DBTable dbTableUserNotificationMeasureSchemeList = new DBTable( "UserNotificationMeasureSchemeList" );
                            AddPrimaryKey( dbTableUserNotificationMeasureSchemeList, "Id" );
                            AddColumn( dbTableUserNotificationMeasureSchemeList, "Id", DBColumnType.Int32, false, 0, true );
                            AddColumn( dbTableUserNotificationMeasureSchemeList, "UserNotificationId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationMeasureSchemeList, "MeasureSchemeListId", DBColumnType.Int32, false, 0, false );
                            AddColumn( dbTableUserNotificationMeasureSchemeList, "RowVersion", DBColumnType.Int32, false, 0, false );
                            CreateTable( dbTableUserNotificationMeasureSchemeList );
                        }
                        // Adds the PressureMin and PressureMax double columns for each chart
                        // channel to each scheme's hourly, daily and monthly tables, for databases
                        // older than 1.26.6.
                        if( SyncInfo.Args.DBVersionOld.VspCompareTo( new Version( 1, 26, 6 ) ) == -1 ) {
                            // The current timeout is saved so the finally block can put it back
                            // however the loop ends.
                            int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                            try {
                                // Suffixes of the per-scheme tables; a scheme may lack some of
                                // them, which the ExistTable check below skips.
                                string[] intervals = new string[] { "Hour", "Day", "Month", };
                                string[] hvsnames = new string[] { "PressureMin", "PressureMax", };
                                // Both class infos are built from the cached definitions in
                                // SyncInfo.ExistDbTables; these indexers throw if the Scheme or
                                // SchemeChannel table is not cached.
                                XPClassInfo xpClassInfoSchemeTable = dictionary.CreateXPClassInfoByTableAlwaysCreateNew( SyncInfo.ExistDbTables["Scheme"] );
                                XPClassInfo xpClassInfoSchemeChannelTable = dictionary.CreateXPClassInfoByTableAlwaysCreateNew( SyncInfo.ExistDbTables["SchemeChannel"] );
                                // Only channels whose ChannelType is 2 get the extra columns.
                                CriteriaOperator filterChannelIsChart = CriteriaOperator.Parse( "[ChannelType] = 2" );
                                // Loads all matching channels with no row limit (top count 0) and
                                // groups them by SchemeId, so each group holds the channels of one
                                // scheme.
                                var channelGroups = session.GetObjects( xpClassInfoSchemeChannelTable, filterChannelIsChart, null, 0, true, true ).Cast<XPBaseObject>( ).GroupBy( it => (int)it.GetMemberValue( "SchemeId" ) ).ToArray( );
                                // Fetches one Scheme row per distinct SchemeId in a single call
                                // and indexes them by Id; with no chart channels both collections
                                // are empty and the loop does nothing.
                                var schemeDict = session.GetObjectsByKey( xpClassInfoSchemeTable, channelGroups.Select( it => it.Key ).ToArray( ), true ).Cast<XPBaseObject>( ).ToDictionary( it => (int)it.GetMemberValue( "Id" ) );
                                foreach( var channelGroup in channelGroups ) {
                                    // Throws if a group's SchemeId has no Scheme row or the stored
                                    // Guid is not in hyphenated D form. Example:
                                    // 01234567-89ab-cdef-0123-456789abcdef becomes
                                    // 0123456789abcdef0123456789abcdef.
                                    string schemeGuidAsN = Guid.ParseExact( (string)schemeDict[channelGroup.Key].GetMemberValue( "Guid" ), "D" ).ToString( "N" );
                                    foreach( string intervalName in intervals ) {
                                        // Example: the hourly table for that scheme is
                                        // Table_Scheme_G0123456789abcdef0123456789abcdef_Hour.
                                        string tableName = "Table_Scheme_G" + schemeGuidAsN + "_" + intervalName;
                                        if( ExistTable( tableName ) ) {
                                            foreach( XPBaseObject channel in channelGroup ) {
                                                int channelNumber = (int)channel.GetMemberValue( "Number" );
                                                foreach( string hvsName in hvsnames ) {
                                                    // Example: channel Number 3 yields HVS#3_PressureMin
                                                    // and HVS#3_PressureMax.
                                                    string columnName = string.Format( "HVS#{0}_{1}", channelNumber, hvsName );
                                                    // Each column is nullable double, so existing rows
                                                    // need no value.
                                                    UpdateColumn( tableName, columnName, DBColumnType.Double, true, 0 );
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally {
                                // Runs even if an UpdateColumn call throws, so later steps see the
                                // original timeout.
                                SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                            }
                        }
                        // Adds a nullable Boolean Landscape column to both report tables for
                        // databases older than 1.26.9.
                        if( SyncInfo.Args.DBVersionOld.VspCompareTo( new Version( 1, 26, 9 ) ) == -1 ) {
                            UpdateColumn( "EquipReport", "Landscape", DBColumnType.Boolean, true, 0 );
                            UpdateColumn( "MeasureSchemeReport", "Landscape", DBColumnType.Boolean, true, 0 );
                        }
                        // Gated on 1.26.10 and placed after the 1.26.9 block, so a database below
                        // 1.26.9 runs both in this order on the same pass.
                        if( SyncInfo.Args.DBVersionOld.VspCompareTo( new Version( 1, 26, 10 ) ) == -1 ) {
                            RenameColumn( "EquipReport", "PageOrientation", "Landscape" );
                            RenameColumn( "MeasureSchemeReport", "PageOrientation", "Landscape" );
                        }
                    }
                }
            }
        }
    }
}
