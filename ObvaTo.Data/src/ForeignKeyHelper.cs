/*
 * Decides, for one foreign key of one table, which delete rule it gets and whether it is marked as
 * trigger-handled. GetForeiginKeyInfo is a lookup table written as code: it switches on the name
 * of the table that owns the key, then compares the name of the table the key points to (and, for
 * BalanceGroupItem, the key column) and fills a fresh ForeignKeyInfo. Any pair it does not list
 * keeps the ForeignKeyInfo defaults. TriggerHelper in this document calls it for each key while
 * building triggers and acts only on results whose Type is Trigger, carrying their OnDelete rule
 * along.
 */
using System;
using DevExpress.Xpo.DB;

namespace ObvaTo.Data
{
    /// <summary>
    /// Holds no state and is used only through its static method, which reads its two arguments and
    /// returns a new object on each call.
    /// </summary>
    public class ForeignKeyHelper
    {
        /// <summary>
        /// Returns the rules for one key of table: table.Name picks the case and
        /// key.PrimaryKeyTable, the referenced table, picks the branch. The result depends only on
        /// these names, plus key.Columns in the BalanceGroupItem case, so the same pair yields the
        /// same answer every time. Neither argument may be null, because table.Name and
        /// key.PrimaryKeyTable are read without checks.
        /// </summary>
        public static ForeignKeyInfo GetForeiginKeyInfo(DBTable table, DBForeignKey key)
        {
            // A new object per call, so each branch below only overrides the fields it assigns; a
            // table or referenced table not listed here comes back as this object unchanged, with
            // whatever Type and OnDelete its constructor gives.
            ForeignKeyInfo info = new ForeignKeyInfo();

            // The string switch compares names exactly and case-sensitively, so a differently
            // cased table name matches no case. There is no default branch: an unlisted name, or a
            // null one, falls straight through to the return.
            switch (table.Name)
            {
                // Only the key to MeasureSchemeGroup is listed; it gets Cascade and keeps the
                // default Type, so TriggerHelper adds nothing for it.
                case "MeasureSchemeGroupProperty":
                        if (key.PrimaryKeyTable == "MeasureSchemeGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Both referenced tables get Cascade through separate branches with the same body;
                // Type stays at its default for both, so neither key becomes a trigger
                // restriction.
                case "MeasureSchemeGroupItem":
                        if (key.PrimaryKeyTable == "MeasureSchemeGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                    }
                        else if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // The only case that also reads the key's columns: BalanceGroupItem can point at
                // BalanceGroup through two different columns, and the column name decides which
                // rule applies.
                case "BalanceGroupItem":
                        if (key.PrimaryKeyTable == "BalanceGroup")
                    {
                            // Columns?.Count gives null when Columns is null, and null == 1 is
                            // false, so a key with no column list skips both branches; the &&
                            // stops before Columns[0] is read. Example: a single-column key on
                            // ParentBalanceGroupId gets only Cascade, one on BalanceGroupId gets
                            // Trigger plus Cascade, and a two-column key to BalanceGroup matches
                            // neither and keeps the defaults.
                            if (key.Columns?.Count == 1 && key.Columns[0] == "ParentBalanceGroupId")
                        {
                                info.OnDelete = FkRule.Cascade;
                            }
                            else if (key.Columns?.Count == 1 && key.Columns[0] == "BalanceGroupId")
                        {
                                // The only BalanceGroup key of this table with Type Trigger, so it
                                // is the one TriggerHelper turns into a restriction and, when
                                // BalanceGroup is deleted, into an on-delete entry.
                                info.Type = ForeignKeyType.Trigger;
                                info.OnDelete = FkRule.Cascade;
                            }
                        }
                        else if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            // The keys to MeasureScheme and MeasureSchemeList get plain Cascade
                            // with the default Type.
                            info.OnDelete = FkRule.Cascade;
                        }
                        else if (key.PrimaryKeyTable == "MeasureSchemeList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        else if (key.PrimaryKeyTable == "Node")
                    {
                            // The key to Node is trigger-handled with Cascade, so a DELETE trigger
                            // built for Node gets an entry for BalanceGroupItem whenever
                            // BalanceGroupItem is in the table list it scans.
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Same shape as MeasureSchemeGroupProperty: only the BalanceGroup key is listed,
                // with Cascade and the default Type.
                case "BalanceGroupProperty":
                        if (key.PrimaryKeyTable == "BalanceGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // EquipAssign, EquipProperty, EquipSeason, EquipSetting, EquipFile and Set follow
                // one pattern: only their key to Equip is listed, with Cascade and the default
                // Type.
                case "EquipAssign":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "EquipProperty":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "EquipSeason":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // EquipSetting's Cascade from Equip links up with EquipSettingValue's Cascade from
                // EquipSetting below, so the chain Equip to EquipSetting to EquipSettingValue
                // carries Cascade at each step.
                case "EquipSetting":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "EquipFile":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Set is matched like any other table name; its key to Equip cascades, while its
                // own children SetEquip and SetParam are handled further down.
                case "Set":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // One level further below Equip: EquipAssignField and EquipAssignSetting cascade
                // from EquipAssign, so Equip to EquipAssign to EquipAssignField is Cascade at each
                // step.
                case "EquipAssignField":
                        if (key.PrimaryKeyTable == "EquipAssign")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "EquipAssignSetting":
                        if (key.PrimaryKeyTable == "EquipAssign")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to EquipSetting is listed; other keys of EquipSettingValue keep the
                // defaults.
                case "EquipSettingValue":
                        if (key.PrimaryKeyTable == "EquipSetting")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // SetEquip mixes both kinds: the key to Set is plain Cascade, the key to Equip is
                // Trigger with Cascade. The two ifs test different names, so for one key at most
                // one body runs and the second cannot overwrite the first.
                case "SetEquip":
                        if (key.PrimaryKeyTable == "Set")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        // Trigger with Cascade means a DELETE trigger built for Equip records
                        // SetEquip, its first key column and Cascade.
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Same two rules as SetEquip: plain Cascade from Set, Trigger with Cascade from
                // Equip.
                case "SetParam":
                        if (key.PrimaryKeyTable == "Set")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Keys owned by Equip itself: GroupConnection and EquipType give Cascade, User
                // gives SetNULL, and EquipTypeModification gives Trigger with SetNULL, so that one
                // key reaches TriggerHelper with SetNULL as its on-delete rule.
                case "Equip":
                        if (key.PrimaryKeyTable == "GroupConnection")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "EquipType")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        // Gets SetNULL instead of Cascade, with the default Type, so no trigger
                        // entry results.
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.SetNULL;
                        }
                        if (key.PrimaryKeyTable == "EquipTypeModification")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.SetNULL;
                        }
                    break;

                // Only the key to SystemMessage is listed, with Cascade.
                case "SystemMessageUser":
                        if (key.PrimaryKeyTable == "SystemMessage")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Only the key to Scheme is listed, with Cascade.
                case "SchemeChannel":
                        if (key.PrimaryKeyTable == "Scheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // A table with keys to two owners, Scheme and Report; each gets Cascade through
                // its own if, and Type stays default for both.
                case "SchemeReport":
                        if (key.PrimaryKeyTable == "Scheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Report")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // MeasureScheme keys fall into three groups that share no name, so each key lands
                // in at most one: Scheme, Node and SystemNode give Cascade; User, TemperatureGraph
                // and TemperatureOutside give SetNULL; NodeEquip gives Trigger with Cascade.
                // Example: a key to TemperatureGraph yields SetNULL with the default Type.
                case "MeasureScheme":
                        if (key.PrimaryKeyTable == "Scheme" ||
                        key.PrimaryKeyTable == "Node" ||
                        key.PrimaryKeyTable == "SystemNode")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "User" ||
                        key.PrimaryKeyTable == "TemperatureGraph" ||
                        key.PrimaryKeyTable == "TemperatureOutside")
                    {
                            info.OnDelete = FkRule.SetNULL;
                        }
                        // The one MeasureScheme key that TriggerHelper acts on; a DELETE trigger
                        // for NodeEquip gets a MeasureScheme entry with Cascade.
                        if (key.PrimaryKeyTable == "NodeEquip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Cascade from MeasureScheme, SetNULL from User, default Type for both.
                case "MeasureSchemeOnOffRecord":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.SetNULL;
                        }
                    break;
                // Two trigger-handled keys with different rules: SchemeChannel gives Trigger with
                // Cascade and NodeEquip gives Trigger with SetNULL, so TriggerHelper records a
                // different OnDelete value for each; the key to MeasureScheme is plain Cascade.
                case "MeasureSchemeParam":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "SchemeChannel")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "NodeEquip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.SetNULL;
                        }
                    break;
                // A link table: the || test gives the same Cascade to the key on either side,
                // MeasureScheme or MeasureSchemeList.
                case "MeasureSchemeListItem":
                        if (key.PrimaryKeyTable == "MeasureScheme" ||
                        key.PrimaryKeyTable == "MeasureSchemeList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // MeasureSchemeSeason, and MeasureSchemeFile and MeasureSchemeAnalysisSetting
                // below, each list only their key to MeasureScheme, with Cascade.
                case "MeasureSchemeSeason":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Link table between MeasureScheme and Report; both keys get Cascade.
                case "MeasureSchemeReport":
                        if (key.PrimaryKeyTable == "MeasureScheme" ||
                        key.PrimaryKeyTable == "Report")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "MeasureSchemeFile":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "MeasureSchemeAnalysisSetting":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Link table between Equip and EquipList; both keys get Cascade through one ||
                // test.
                case "EquipListItem":
                        if (key.PrimaryKeyTable == "Equip" ||
                        key.PrimaryKeyTable == "EquipList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Link table between Equip and Report; both keys get Cascade.
                case "EquipReport":
                        if (key.PrimaryKeyTable == "Equip" ||
                        key.PrimaryKeyTable == "Report")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Address gives Cascade and Consumer gives SetNULL; any other key of Node keeps
                // the defaults.
                case "Node":
                        if (key.PrimaryKeyTable == "Address")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Consumer")
                    {
                            info.OnDelete = FkRule.SetNULL;
                        }
                    break;
                // NodeFile and NodeProperty each list only their key to Node, with Cascade.
                case "NodeFile":
                        if (key.PrimaryKeyTable == "Node")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "NodeProperty":
                        if (key.PrimaryKeyTable == "Node")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Only the key to MeasureSchemeList is listed, with Cascade.
                case "MeasureSchemeListProperty":
                        if (key.PrimaryKeyTable == "MeasureSchemeList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Together with ReportChannel below this forms the chain Report to ReportItem to
                // ReportChannel, Cascade at each step.
                case "ReportItem":
                        if (key.PrimaryKeyTable == "Report")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "ReportChannel":
                        if (key.PrimaryKeyTable == "ReportItem")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // ReportTask lists only its key to ReportFileNameTemplate, as Trigger with
                // SetNULL; every other key of ReportTask keeps the defaults.
                case "ReportTask":
                        if (key.PrimaryKeyTable == "ReportFileNameTemplate")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.SetNULL;
                        }
                    break;
                // The ReportTask link tables here and below each pair ReportTask with one other
                // table and give Cascade to both keys through one || test.
                case "ReportTaskEquip":
                        if (key.PrimaryKeyTable == "ReportTask" ||
                        key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "ReportTaskEquipList":
                        if (key.PrimaryKeyTable == "ReportTask" ||
                        key.PrimaryKeyTable == "EquipList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "ReportTaskMeasureScheme":
                        if (key.PrimaryKeyTable == "ReportTask" ||
                        key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "ReportTaskMeasureSchemeList":
                        if (key.PrimaryKeyTable == "ReportTask" ||
                        key.PrimaryKeyTable == "MeasureSchemeList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // ReportTaskMailingItem's key to User also gets Cascade, unlike the User keys of
                // Equip or MeasureScheme, which get SetNULL.
                case "ReportTaskMailingItem":
                        if (key.PrimaryKeyTable == "ReportTask" ||
                        key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // ReportFile cascades from four referenced tables; ReportTask sits in its own if
                // but gets the same Cascade as the three in the first test, and Type stays default
                // for all four.
                case "ReportFile":
                        if (key.PrimaryKeyTable == "Report" ||
                        key.PrimaryKeyTable == "MeasureScheme" ||
                        key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "ReportTask")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // SipAccount, LoRaServer, RedirectEndpoint and SystemNodeProperty each list only
                // their key to SystemNode, with plain Cascade.
                case "SipAccount":
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "LoRaServer":
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "RedirectEndpoint":
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "SystemNodeProperty":
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Only the key to MeasureScheme is listed, with Cascade.
                case "MeasureSchemeProperty":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to GroupConnection is listed, with Cascade.
                case "GroupConnectionProperty":
                        if (key.PrimaryKeyTable == "GroupConnection")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to User is listed, with Cascade.
                case "UserAccessObject":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // The User link tables from here to UserNode share one shape: the key to User and
                // the key to the other side each get Cascade with the default Type, so none of
                // them yields a trigger entry.
                case "UserEquip":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserEquipList":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "EquipList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserProperty":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserMeasureScheme":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserMeasureSchemeGroup":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "MeasureSchemeGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserMeasureSchemeList":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "MeasureSchemeList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserReport":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Report")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserBalanceGroup":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "BalanceGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNode":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Node")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Only the key to CustomProperty is listed, with Cascade.
                case "CustomPropertyValue":
                        if (key.PrimaryKeyTable == "CustomProperty")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // The key to Equip and the key to CustomProperty get plain Cascade, while the key
                // to CustomPropertyValue is Trigger with Cascade, so only that last key reaches
                // TriggerHelper.
                case "EquipCustomProperty":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "CustomProperty")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "CustomPropertyValue")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Same three rules as EquipCustomProperty, with MeasureScheme as the owner.
                case "MeasureSchemeCustomProperty":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "CustomProperty")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "CustomPropertyValue")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Only the key to EquipType is listed, with Cascade.
                case "EquipTypeModification":
                        if (key.PrimaryKeyTable == "EquipType")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Both keys, to Node and to Equip, get plain Cascade.
                case "NodeEquip":
                        if (key.PrimaryKeyTable == "Node")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Every listed key of SymbolScheme is Trigger with Cascade, so a DELETE trigger
                // built for Equip, EquipType, MeasureScheme or Scheme gets a SymbolScheme entry
                // whenever SymbolScheme is in the scanned table list.
                case "SymbolScheme":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "EquipType")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Scheme")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Plain Cascade from SymbolScheme, Trigger with Cascade from Equip.
                case "SymbolSchemeEquip":
                        if (key.PrimaryKeyTable == "SymbolScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // The key to MeasureScheme is Trigger with SetNULL; MeasureScheme's own key to
                // TemperatureOutside, listed above, is plain SetNULL, so the two tables reference
                // each other with different Type values.
                case "TemperatureOutside":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.SetNULL;
                        }
                    break;
                // TemperatureOutsideValue and DispatcherGraphValue both cascade from
                // TemperatureOutside.
                case "TemperatureOutsideValue":
                        if (key.PrimaryKeyTable == "TemperatureOutside")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "DispatcherGraphValue":
                        if (key.PrimaryKeyTable == "TemperatureOutside")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to TemperatureGraph is listed, with Cascade.
                case "TemperatureGraphValue":
                        if (key.PrimaryKeyTable == "TemperatureGraph")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;


                // All three listed keys, to Equip, GroupConnection and SystemNode, are Trigger
                // with Cascade.
                case "SystemMessageStatus":
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "GroupConnection")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to SystemMessageStatus is listed, with plain Cascade.
                case "SystemMessageStatusCode":
                        if (key.PrimaryKeyTable == "SystemMessageStatus")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // The key to User is plain Cascade, while the key to UserGroup is Trigger with
                // Cascade.
                case "UserNotification":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "UserGroup")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to User is listed, with Cascade.
                case "UserAccountEvent":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to UserNotification is listed, with Cascade.
                case "UserNotificationMessageType":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // The UserNotification link tables from here to UserNotificationAddress each pair
                // UserNotification with one target table; both keys get plain Cascade with the
                // default Type.
                case "UserNotificationEquip":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Equip")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationEquipList":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "EquipList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationMeasureScheme":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationMeasureSchemeGroup":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "MeasureSchemeGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationMeasureSchemeList":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "MeasureSchemeList")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationBalanceGroup":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "BalanceGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationNode":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Node")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationSystemNode":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserNotificationAddress":
                        if (key.PrimaryKeyTable == "UserNotification")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Address")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // The Map link tables MapMeasureScheme, MapNode and MapArea give Cascade to both
                // of their keys.
                case "MapMeasureScheme":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Map")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "MapNode":
                        if (key.PrimaryKeyTable == "Node")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Map")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "MapArea":
                        if (key.PrimaryKeyTable == "Address")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "Map")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // With RasterMapLayer and RasterMapImage below, this forms the chain File to
                // RasterMapImage to RasterMapLayer to RasterMapObject, Cascade at each step.
                case "RasterMapObject":
                        if (key.PrimaryKeyTable == "RasterMapLayer")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "RasterMapImage":
                        if (key.PrimaryKeyTable == "File")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "RasterMapLayer":
                        if (key.PrimaryKeyTable == "RasterMapImage")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Only the key to Map is listed, with Cascade.
                case "MapLevel":
                        if (key.PrimaryKeyTable == "Map")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // With MeasureSchemeEventMeaning below, this forms the chain MeasureScheme to
                // MeasureSchemeEvent to MeasureSchemeEventMeaning, Cascade at each step.
                case "MeasureSchemeEvent":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "MeasureSchemeEventMeaning":
                        if (key.PrimaryKeyTable == "MeasureSchemeEvent")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Modem's keys to SystemNode and ModemPool are both Trigger with Cascade, and
                // ModemPool's own key to SystemNode below is Trigger with Cascade as well.
                case "Modem":
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                        if (key.PrimaryKeyTable == "ModemPool")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                case "ModemPool":
                        if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Written with else if, but the two names differ, so the result is the same as
                // with two separate ifs: Cascade for either key.
                case "UserGroupItem":
                        if (key.PrimaryKeyTable == "UserGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        else if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                case "UserGroupProperty":
                        if (key.PrimaryKeyTable == "UserGroup")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // The only branch that sets NoAction explicitly: the key to EquipTypeParam keeps
                // the default Type and gets NoAction, the key to Equip is Trigger with SetNULL,
                // and the key to SetDataSource is plain Cascade.
                case "SetDataSourceItem":
                        if (key.PrimaryKeyTable == "SetDataSource")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        else if (key.PrimaryKeyTable == "Equip")
                    {
                            info.Type = ForeignKeyType.Trigger;
                            info.OnDelete = FkRule.SetNULL;
                        }
                        else if (key.PrimaryKeyTable == "EquipTypeParam")
                    {
                            info.OnDelete = FkRule.NoAction;
                        }
                    break;

                // Both keys, to User and to SystemNode, get Cascade.
                case "UserSystemNode":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        else if (key.PrimaryKeyTable == "SystemNode")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;
                // Both keys, to User and to Address, get Cascade.
                case "UserAddress":
                        if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        else if (key.PrimaryKeyTable == "Address")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                    break;

                // Cascade from MeasureScheme and SetNULL from User, both with the default Type.
                case "MeasureSchemeCommercialApprovalAbsenceRecord":
                        if (key.PrimaryKeyTable == "MeasureScheme")
                    {
                            info.OnDelete = FkRule.Cascade;
                        }
                        else if (key.PrimaryKeyTable == "User")
                    {
                            info.OnDelete = FkRule.SetNULL;
                        }
                    break;
            }
            // Every path reaches this return with the object created at the start, so the result
            // is never null.
            return info;
        }
    }
}
