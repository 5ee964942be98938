/*
 * Hands out XPO mapping metadata, as XPClassInfo objects, for the record types of the SpDef
 * namespace. One ReflectionDictionary is passed to the internal constructor and kept in a single
 * field. The indexer and every named property read that field, forward a Type to its GetClassInfo
 * method and return the answer unchanged. The class holds no other state, writes nothing after
 * construction and keeps no result, so each read is a fresh dictionary call. The only order needed
 * is that the object is constructed before any lookup.
 */
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using ObvaTo.Data.SpDef;
using ObvaTo.Data;

namespace ObvaTo.Data {
    /// <summary>
    /// The class adds no validation, mapping or fallback of its own, so whatever GetClassInfo does
    /// for a given type, including one it does not know, is exactly what callers of this class see.
    /// </summary>
    public class XpoClasses {
        /// <summary>
        /// The one piece of state. It is assigned only in the constructor, and every lookup reads
        /// it, so each XpoClasses instance answers from the dictionary it was built with.
        /// </summary>
        private ReflectionDictionary xpoDictionarySpDef;
        /// <summary>
        /// Internal, so code outside this assembly cannot construct one directly. The argument is
        /// not checked: a null dictionary is accepted here and first shows up as a
        /// NullReferenceException when a lookup dereferences the field.
        /// </summary>
        internal XpoClasses(ReflectionDictionary xpClassesDictionarySpDef) {
            // The reference is stored, not copied, so the caller still holds the same dictionary
            // object, and anything the caller later does to it is not isolated from lookups made
            // through this class.
            xpoDictionarySpDef = xpClassesDictionarySpDef;
        }
        /// <summary>
        /// General lookup for any type, including types outside ObvaTo.Data.SpDef. The named
        /// properties below are fixed shortcuts for this same call. For a type that has a named
        /// property, this indexer and that property hit the same dictionary with the same type and
        /// return what the dictionary returns for it. Use the indexer when the record type is only
        /// known at run time, for example when working from a generic parameter or an object's
        /// GetType().
        /// </summary>
        public XPClassInfo this[System.Type type] { get { return xpoDictionarySpDef.GetClassInfo(type); } }
        /// <summary>
        /// Each named property below follows one pattern: it passes the fully qualified SpDef type
        /// of the same name to the shared dictionary. The full namespace is written out on purpose.
        /// Both ObvaTo.Data and ObvaTo.Data.SpDef are imported, and the property names match
        /// the type names, so the typeof operand must name the nested namespace to refer to the
        /// record type. To add a record kind, copy this pattern with the new SpDef type. Until then
        /// it is still reachable through the indexer.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquip {
            // First of the named shortcuts. Only the typeof operand reaches the dictionary and the
            // property name is never passed along, so the operand alone decides which metadata
            // comes back. typeof yields the Type object directly, with no run-time search for a
            // type by its name string.
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquip)); }
        }
        /// <summary>
        /// Every shortcut is get-only, has no setter and reads no member but the shared field.
        /// Their order in the class and their grouping by name prefix therefore have no effect on
        /// any lookup, and moving or sorting them changes nothing a caller can see.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipAssign {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipAssign)); }
        }
        /// <summary>
        /// A name that extends another, as DbEquipAssignField extends DbEquipAssign, still denotes
        /// a separate SpDef type. This getter asks for its own type and derives nothing from the
        /// shorter shortcut above it.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipAssignField {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipAssignField)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipFile {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipFile)); }
        }
        /// <summary>
        /// The return type is written here as DevExpress.Xpo.Metadata.XPClassInfo while the indexer
        /// writes XPClassInfo. The using directive makes both the same type, so a value from either
        /// route can go in the same variable or be compared directly.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipReport {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipReport)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipSeason {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipSeason)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipSetting {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipSetting)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipSettingValue {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipSettingValue)); }
        }
        /// <summary>
        /// Each read is a new GetClassInfo call because nothing here keeps the result. Code that
        /// needs the same metadata many times, for example once per record in a loop, can read the
        /// property once and keep the returned object in a local.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipType {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipType)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipTypeModification {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipTypeModification)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipTypeParam {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipTypeParam)); }
        }
        /// <summary>
        /// Renaming or deleting an SpDef type stops this file from compiling at its typeof operand
        /// until the matching property is changed as well, so every shortcut keeps pointing at a
        /// type that exists.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipListItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipListItem)); }
        }
        /// <summary>
        /// Exceptions thrown by GetClassInfo are neither caught nor wrapped here. They reach the
        /// caller of the property with their original type and message.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbGroupConnection {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbGroupConnection)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbGroupConnectionProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbGroupConnectionProperty)); }
        }
        /// <summary>
        /// The operand is fully qualified, so a type with the same short name in another imported
        /// namespace, ObvaTo.Data included, can never be picked up instead of the SpDef record
        /// type.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbSet {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSet)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSetEquip {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSetEquip)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSetParam {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSetParam)); }
        }
        /// <summary>
        /// The System-prefixed shortcuts are not kept together, since DbSystemMessage and its
        /// relatives sit much further down. Placement is free, so find a shortcut by its exact type
        /// name rather than by its position in the list.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbSystemDataEvent {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSystemDataEvent)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSystemProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSystemProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSystemNode {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSystemNode)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSystemNodeProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSystemNodeProperty)); }
        }
        /// <summary>
        /// The User-prefixed shortcuts run from here to DbUserNotificationAddress. A composite name
        /// such as DbUserEquip is its own SpDef type, so its metadata comes from its own lookup and
        /// is not derived from DbUser or DbEquip.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbUser {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUser)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserAccessObject {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserAccessObject)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserGroup {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserGroup)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserGroupItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserGroupItem)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserGroupProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserGroupProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserAddress {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserAddress)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserAccountEvent {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserAccountEvent)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserBalanceGroup {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserBalanceGroup)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNode {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNode)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserSystemNode {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserSystemNode)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserEquip {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserEquip)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserEquipList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserEquipList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserMeasureScheme {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserMeasureScheme)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserMeasureSchemeGroup {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserMeasureSchemeGroup)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserMeasureSchemeList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserMeasureSchemeList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserReport {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserReport)); }
        }
        /// <summary>
        /// The notification shortcuts repeat many user suffixes with Notification inserted, such as
        /// DbUserEquip and DbUserNotificationEquip. They are distinct types, and each property
        /// returns the dictionary's answer for its own type only.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotification {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotification)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationMessageType {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationMessageType)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationBalanceGroup {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationBalanceGroup)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationEquip {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationEquip)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationEquipList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationEquipList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationMeasureScheme {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationMeasureScheme)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationMeasureSchemeGroup {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationMeasureSchemeGroup)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationMeasureSchemeList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationMeasureSchemeList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationNode {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationNode)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationSystemNode {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationSystemNode)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbUserNotificationAddress {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbUserNotificationAddress)); }
        }
        /// <summary>
        /// Reading a shortcut has no side effect on this object: no field is written and nothing is
        /// counted. Shortcuts can therefore be read in any order and any number of times without
        /// changing this object's state.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbSystemMessage {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSystemMessage)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSystemMessageUser {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSystemMessageUser)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSystemMessageStatus {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSystemMessageStatus)); }
        }
        /// <summary>
        /// Nothing in this class opens a session or reads rows. The report getters, like all the
        /// others, only return class metadata taken from the dictionary.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbReport {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReport)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportItem)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportChannel {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportChannel)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportFile {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportFile)); }
        }
        /// <summary>
        /// DbReportTask and the suffixed types through DbReportTaskMailingItem each get their own
        /// one-call getter. There is no combined accessor, so a caller needing several of them
        /// reads each property separately.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportTask {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportTask)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportTaskEquip {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportTaskEquip)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportTaskEquipList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportTaskEquipList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportTaskMeasureScheme {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportTaskMeasureScheme)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportTaskMeasureSchemeList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportTaskMeasureSchemeList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportTaskMailingItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportTaskMailingItem)); }
        }
        /// <summary>
        /// The MeasureScheme-prefixed shortcuts run from here to
        /// DbMeasureSchemeCommercialApprovalAbsenceRecord and form the longest group. Like every
        /// group, it is only a run of independent lookups that share the one field.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureScheme {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureScheme)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeFile {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeFile)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeParam {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeParam)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeList {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeList)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeListItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeListItem)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeListProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeListProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeSeason {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeSeason)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeReport {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeReport)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeGroup {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeGroup)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeGroupItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeGroupItem)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeGroupProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeGroupProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeAnalysisSetting {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeAnalysisSetting)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeOnOffRecord {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeOnOffRecord)); }
        }
        /// <summary>
        /// Long names need no special handling. The property name and the operand just have to
        /// spell the same SpDef type, and the compiler does not check that the two agree: a
        /// property whose operand names another type returns that other type's metadata.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeCommercialApprovalAbsenceRecord {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeCommercialApprovalAbsenceRecord)); }
        }
        /// <summary>
        /// DbSchemeChannel and DbSchemeReport below go with DbScheme by name only. None of these
        /// three getters touches the MeasureScheme shortcuts above, even though those names also
        /// contain Scheme.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbScheme {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbScheme)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSchemeChannel {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSchemeChannel)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSchemeReport {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSchemeReport)); }
        }
        /// <summary>
        /// The three-part naming of a group, its Item and its Property also appears for DbUserGroup
        /// and DbMeasureSchemeGroup above. In each case the three types are looked up independently
        /// of one another.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbBalanceGroup {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbBalanceGroup)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbBalanceGroupItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbBalanceGroupItem)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbBalanceGroupProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbBalanceGroupProperty)); }
        }
        /// <summary>
        /// The Node shortcuts here are separate from DbSystemNode, DbUserNode and DbMapNode
        /// elsewhere in the list. A search for the suffix Node finds all of them, and each returns
        /// metadata for its own type only.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbNode {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbNode)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbNodeFile {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbNodeFile)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbNodeEquip {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbNodeEquip)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbNodeProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbNodeProperty)); }
        }
        /// <summary>
        /// Removing a shortcut such as this one would break callers that use the property. The type
        /// would still be reachable through the indexer, since that path takes the Type from the
        /// caller and does not depend on any property existing.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbAddress {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbAddress)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSipAccount {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSipAccount)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbRedirectEndpoint {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbRedirectEndpoint)); }
        }
        /// <summary>
        /// DbEquipCustomProperty and DbMeasureSchemeCustomProperty just below are types separate
        /// from the general DbCustomProperty and DbCustomPropertyValue. Each of the four getters
        /// asks for its own type, so no answer here is built from another.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbCustomProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbCustomProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbCustomPropertyValue {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbCustomPropertyValue)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbEquipCustomProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbEquipCustomProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMeasureSchemeCustomProperty {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMeasureSchemeCustomProperty)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbConsumer {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbConsumer)); }
        }
        /// <summary>
        /// DbSetDataSource and DbSetDataSourceItem share the DbSet prefix with DbSet, DbSetEquip
        /// and DbSetParam further up but sit apart from them. Grouping is by name alone and affects
        /// nothing.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbSetDataSource {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSetDataSource)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSetDataSourceItem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSetDataSourceItem)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSymbolScheme {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSymbolScheme)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbSymbolSchemeEquip {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbSymbolSchemeEquip)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbTemperatureOutside {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbTemperatureOutside)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbTemperatureOutsideValue {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbTemperatureOutsideValue)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbDispatcherGraphValue {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbDispatcherGraphValue)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbTemperatureGraph {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbTemperatureGraph)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbTemperatureGraphValue {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbTemperatureGraphValue)); }
        }
        /// <summary>
        /// Every typeof operand must name a type this assembly can see. A new shortcut therefore
        /// needs its SpDef type declared in this project or in an assembly it references, or the
        /// file stops compiling.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbLoRaServer {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbLoRaServer)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbRasterMapImage {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbRasterMapImage)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbRasterMapLayer {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbRasterMapLayer)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbRasterMapObject {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbRasterMapObject)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMap {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMap)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMapArea {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMapArea)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMapLevel {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMapLevel)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMapMeasureScheme {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMapMeasureScheme)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMapNode {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMapNode)); }
        }
        /// <summary>
        /// DbFile is its own type, apart from DbEquipFile, DbNodeFile, DbReportFile,
        /// DbMeasureSchemeFile and DbGISComFile elsewhere in the list. Asking for one never returns
        /// another.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbFile {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbFile)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbGISComFile {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbGISComFile)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbModem {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbModem)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbModemPool {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbModemPool)); }
        }
        public DevExpress.Xpo.Metadata.XPClassInfo DbMailingMessage {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbMailingMessage)); }
        }
        /// <summary>
        /// The last shortcut. No registration list, count or switch elsewhere in the class has to
        /// change alongside a new getter, because the getter body alone makes its lookup work.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo DbReportFileNameTemplate {
            get { return xpoDictionarySpDef.GetClassInfo(typeof(ObvaTo.Data.SpDef.DbReportFileNameTemplate)); }
        }
    }
}
