/*
 * Migrates the database to 1.28.10 during the AfterRemoveTriggersAndKeys step, with each block
 * gated by the old database version. Below 1.28.2 it adds four double columns to each existing
 * GallezaASDT table. Below 1.28.3 it rebuilds the Table_CurVal_Params primary key and unique index
 * so they include a new ChannelNumber column. Below 1.28.7 it moves the per-equipment link on Set
 * and SymbolScheme into their link tables and adds an AvailableForAll flag. The last three blocks
 * each raise the provider timeout, run in an explicit provider transaction, roll back and rethrow
 * on failure, and restore the timeout at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

using ObvaTo.Data;

namespace ObvaTo.Update {
    /// <summary>
    /// Migration helper for 1.28; the constructor passes target version 1.28.10 to the base, which
    /// is above every threshold tested in WorkStep.
    /// </summary>
    public class DbUpdateHelper_1_28: DbUpdateHelper {
        public DbUpdateHelper_1_28( SyncBase syncBase, SyncWorkInfo syncInfo )
            : base( syncBase, syncInfo, new Version( 1,28,10 ) ) { }
        public override void WorkStep( SyncOperationStepEnum step ) {
            // Class infos for Set, SetEquip, SymbolScheme and SymbolSchemeEquip are added to this
            // initially empty dictionary from the cached table definitions.
            ReflectionDictionary dictionary = new ReflectionDictionary( );
            using( VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists( dictionary, SyncInfo.Provider ) ) {
                using( Session session = new Session( dataLayer ) ) {
                    // Every change in this method happens only in this step; other steps just open
                    // and dispose the data layer and session.
                    if( step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys ) {
                        // Runs only when the old version compares as lower (-1) than 1.28.2.
                        if( SyncInfo.Args.DBVersionOld.VspCompareTo( new Version( 1,28,2 ) ) == -1 ) {
                            // Only those of these six tables present in SyncInfo.ExistDbTables are
                            // touched; missing ones are skipped without error.
                            foreach( string vaCul in new string[] {
                                "Table_GallezaASDT_Natural_Hour",
                                "Table_GallezaASDT_Natural_Day",
                                "Table_GallezaASDT_Natural_Month",
                                "Table_GallezaASDT_Present_Hour",
                                "Table_GallezaASDT_Present_Day",
                                "Table_GallezaASDT_Present_Month",
                            } ) {
                                if( SyncInfo.ExistDbTables.TryGetValue( vaCul, out DBTable dBTable ) ) {
                                    // indx runs 1 to 4, so each table gets four nullable double
                                    // columns named by the fixed prefix followed by 1, 2, 3 and 4.
                                    for( int indx = 1; indx <= 4; indx++ ) {
                                        UpdateColumn( vaCul, "T\u0440\u0430\u0431" + indx.ToString( ), DBColumnType.Double, true, 0 );
                                    }
                                }
                            }
                        }
                        if( SyncInfo.Args.DBVersionOld.VspCompareTo( new Version( 1,28,3 ) ) == -1 ) {
                            // Requires the table to be cached and to already have a primary key,
                            // since that key is dropped below.
                            if( SyncInfo.ExistDbTables.TryGetValue( "Table_CurVal_Params", out DBTable dbTableTable_CurVal_Params ) && dbTableTable_CurVal_Params.PrimaryKey != null ) {
                                int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                                try {
                                    // The timeout is changed only for this block; the saved value
                                    // comes back in finally.
                                    SyncInfo.Provider.CommandTimeOut = 0;
                                    SyncInfo.Provider.ExplicitBeginTransaction( );
                                    // ChannelNumber is added as non-nullable with -1 passed as its
                                    // default, so it can join the key before any row has a real
                                    // channel number.
                                    UpdateColumnWithDefValue( dbTableTable_CurVal_Params.Name, "ChannelNumber", DBColumnType.Int32, false, 0, dataLayer, -1 );
                                    // The old key and the index with the same name must be dropped
                                    // before being recreated over four columns, or creation would
                                    // clash.
                                    DropPrimaryKey( dbTableTable_CurVal_Params.Name );
                                    DropIndex( dbTableTable_CurVal_Params.Name, "iTable_CurVal_Params1" );
                                    // This only sets the key on the in-memory table definition;
                                    // the following CreatePrimaryKey call applies it to the
                                    // database.
                                    AddPrimaryKey( dbTableTable_CurVal_Params, new string[] {
                                            "EquipId" ,
                                            "PollTimeUtc" ,
                                            "EquipTypeParamId" ,
                                            "ChannelNumber" ,
                                        } );
                                    SyncInfo.Provider.CreatePrimaryKey( dbTableTable_CurVal_Params );
                                    // The index is recreated under its old name over the same four
                                    // columns as the new key, with the last argument set to true.
                                    CreateIndex( dbTableTable_CurVal_Params.Name, "iTable_CurVal_Params1", new string[] {
                                            "EquipId",
                                            "PollTimeUtc",
                                            "EquipTypeParamId",
                                            "ChannelNumber",
                                        }, true );
                                    SyncInfo.Provider.ExplicitCommitTransaction( );
                                    // The cached definition is replaced with one read back from
                                    // the database, so later code sees the new key and column.
                                    SyncInfo.ExistDbTables[dbTableTable_CurVal_Params.Name] = SyncInfo.Provider.GetDBTableFromBase( dbTableTable_CurVal_Params.Name );
                                }
                                catch {
                                    // A failure during rollback is swallowed so that the throw
                                    // below rethrows the original exception, not the rollback
                                    // error.
                                    try {
                                        SyncInfo.Provider.ExplicitRollbackTransaction( );

                                    }
                                    catch {

                                    }
                                    throw;
                                }
                                finally {
                                    SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                                }
                            }
                        }
                        // Moves the single EquipId link of Set and SymbolScheme rows into the
                        // SetEquip and SymbolSchemeEquip link tables for databases older than
                        // 1.28.7.
                        if( SyncInfo.Args.DBVersionOld.VspCompareTo( new Version( 1,28,7 ) ) == -1 ) {
                            // The column check makes the block run once: after it, EquipId is gone
                            // and AvailableForAll exists, so a rerun skips it.
                            if( ExistColumn( "Set", "EquipId" ) && !ExistColumn( "Set", "AvailableForAll" ) ) {
                                int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                                try {
                                    SyncInfo.Provider.CommandTimeOut = 0;
                                    SyncInfo.Provider.ExplicitBeginTransaction( );
                                    // AvailableForAll is added as non-nullable with false as its
                                    // default, which rows whose Type the switch below does not
                                    // handle keep.
                                    UpdateColumnWithDefValue( "Set", "AvailableForAll", DBColumnType.Boolean, false, 0, dataLayer, false );
                                    // The unit of work shares dataLayer with the provider
                                    // transaction opened above, so its commit falls inside that
                                    // transaction.
                                    using( UnitOfWork unitOfWork = new UnitOfWork( dataLayer ) ) {
                                        XPClassInfo xpClassInfoSetTable = dictionary.CreateXPClassInfoByTableAlwaysCreateNew( SyncInfo.ExistDbTables["Set"] );
                                        XPClassInfo xpClassInfoSetEquipTable = dictionary.CreateXPClassInfoByTableAlwaysCreateNew( SyncInfo.ExistDbTables["SetEquip"] );
                                        // Every Set and SetEquip row is loaded into memory with no
                                        // row limit, and the duplicate check below searches the
                                        // in-memory list.
                                        List<XPBaseObject> setList = unitOfWork.GetObjects( xpClassInfoSetTable, null, null, 0, true, true ).Cast<XPBaseObject>( ).ToList( );
                                        List<XPBaseObject> setEquipList = unitOfWork.GetObjects( xpClassInfoSetEquipTable, null, null, 0, true, true ).Cast<XPBaseObject>( ).ToList( );
                                        foreach( XPBaseObject setItem in setList ) {
                                            int oldSetType = (int)setItem.GetMemberValue( "Type" );
                                            // Only Type values 1, 2 and 3 are handled; rows with
                                            // other values keep Type unchanged and AvailableForAll
                                            // at its default.
                                            switch( oldSetType ) {
                                                case 1:
                                                    setItem.SetMemberValue( "AvailableForAll", true );
                                                    break;
                                                // Example: a Set with Type 2, Id 7 and EquipId 15
                                                // becomes Type 1 with AvailableForAll false, and
                                                // gains a SetEquip row (SetId 7, EquipId 15) unless
                                                // that pair already exists.
                                                case 2:
                                                    setItem.SetMemberValue( "Type", 1 );
                                                    setItem.SetMemberValue( "AvailableForAll", false );
                                                    int setId = (int)setItem.GetMemberValue( "Id" );
                                                    int? equipId = (int?)setItem.GetMemberValue( "EquipId" );
                                                    // A null EquipId adds no link row; the pair check
                                                    // against the list prevents duplicate link rows.
                                                    if( equipId != null && !setEquipList.Any( it => (int)it.GetMemberValue( "SetId" ) == setId && (int)it.GetMemberValue( "EquipId" ) == equipId.Value ) ) {
                                                        XPBaseObject setEquipItem = (XPBaseObject)xpClassInfoSetEquipTable.CreateObject( unitOfWork );
                                                        setEquipItem.SetMemberValue( "SetId", setId );
                                                        setEquipItem.SetMemberValue( "EquipId", equipId.Value );
                                                        // New rows are appended so that later iterations see
                                                        // them in the duplicate check.
                                                        setEquipList.Add( setEquipItem );
                                                    }
                                                    break;
                                                case 3:
                                                    setItem.SetMemberValue( "AvailableForAll", false );
                                                    break;
                                            }
                                        }
                                        // Changes must be written before EquipId is dropped,
                                        // because the conversion above reads that column.
                                        unitOfWork.CommitChanges( );
                                    }
                                    // Dropping EquipId comes last in the transaction, so a failure
                                    // in the conversion leaves the column to be rolled back with
                                    // everything else.
                                    DropColumn( "Set", "EquipId" );
                                    SyncInfo.Provider.ExplicitCommitTransaction( );
                                }
                                catch {
                                    try {
                                        SyncInfo.Provider.ExplicitRollbackTransaction( );

                                    }
                                    catch {

                                    }
                                    throw;
                                }
                                finally {
                                    SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                                    // Clears the progress sub-text whether the block succeeds or
                                    // fails.
                                    Sync.progressInfo.SetProgressSubText( "" );
                                }
                            }
                            // Same migration as for Set above, but the type lives in PurposeGroup
                            // and the link table is SymbolSchemeEquip.
                            if( ExistColumn( "SymbolScheme", "EquipId" ) && !ExistColumn( "SymbolScheme", "AvailableForAll" ) ) {
                                int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                                try {
                                    SyncInfo.Provider.CommandTimeOut = 0;
                                    SyncInfo.Provider.ExplicitBeginTransaction( );
                                    UpdateColumnWithDefValue( "SymbolScheme", "AvailableForAll", DBColumnType.Boolean, false, 0, dataLayer, false );
                                    using( UnitOfWork unitOfWork = new UnitOfWork( dataLayer ) ) {
                                        XPClassInfo xpClassInfoSymbolSchemeTable = dictionary.CreateXPClassInfoByTableAlwaysCreateNew( SyncInfo.ExistDbTables["SymbolScheme"] );
                                        XPClassInfo xpClassInfoSymbolSchemeEquipTable = dictionary.CreateXPClassInfoByTableAlwaysCreateNew( SyncInfo.ExistDbTables["SymbolSchemeEquip"] );
                                        List<XPBaseObject> symbolSchemeList = unitOfWork.GetObjects( xpClassInfoSymbolSchemeTable, null, null, 0, true, true ).Cast<XPBaseObject>( ).ToList( );
                                        List<XPBaseObject> symbolSchemeEquipList = unitOfWork.GetObjects( xpClassInfoSymbolSchemeEquipTable, null, null, 0, true, true ).Cast<XPBaseObject>( ).ToList( );
                                        foreach( XPBaseObject symbolSchemeItem in symbolSchemeList ) {
                                            int oldSymbolSchemeType = (int)symbolSchemeItem.GetMemberValue( "PurposeGroup" );
                                            // Only PurposeGroup values 1 and 2 are handled here;
                                            // every other value, including 3, keeps the default
                                            // AvailableForAll of false.
                                            switch( oldSymbolSchemeType ) {
                                                case 1:
                                                    symbolSchemeItem.SetMemberValue( "AvailableForAll", true );
                                                    break;
                                                case 2:
                                                    symbolSchemeItem.SetMemberValue( "PurposeGroup", 1 );
                                                    symbolSchemeItem.SetMemberValue( "AvailableForAll", false );
                                                    int symbolSchemeId = (int)symbolSchemeItem.GetMemberValue( "Id" );
                                                    int? equipId = (int?)symbolSchemeItem.GetMemberValue( "EquipId" );
                                                    // Example: a SymbolScheme with PurposeGroup 2, Id 4
                                                    // and EquipId 9 gets a SymbolSchemeEquip row (4, 9)
                                                    // unless one exists.
                                                    if( equipId != null && !symbolSchemeEquipList.Any( it => (int)it.GetMemberValue( "SymbolSchemeId" ) == symbolSchemeId && (int)it.GetMemberValue( "EquipId" ) == equipId.Value ) ) {
                                                        XPBaseObject symbolSchemeEquipItem = (XPBaseObject)xpClassInfoSymbolSchemeEquipTable.CreateObject( unitOfWork );
                                                        symbolSchemeEquipItem.SetMemberValue( "SymbolSchemeId", symbolSchemeId );
                                                        symbolSchemeEquipItem.SetMemberValue( "EquipId", equipId.Value );
                                                        symbolSchemeEquipList.Add( symbolSchemeEquipItem );
                                                    }
                                                    break;
                                            }
                                        }
                                        unitOfWork.CommitChanges( );
                                    }
                                    // As with Set, the column is dropped only after the unit of
                                    // work has committed the converted rows.
                                    DropColumn( "SymbolScheme", "EquipId" );
                                    SyncInfo.Provider.ExplicitCommitTransaction( );
                                }
                                catch {
                                    try {
                                        SyncInfo.Provider.ExplicitRollbackTransaction( );

                                    }
                                    catch {

                                    }
                                    throw;
                                }
                                finally {
                                    SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                                    Sync.progressInfo.SetProgressSubText( "" );
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
