/*
 * Central static helper for an XPO (DevExpress eXpress Persistent Objects) data layer. The static
 * constructor scans two assemblies into one shared ReflectionDictionary and wraps it in
 * XpoClasses. The archive, current-value and LoRa builders extend that dictionary, or any other
 * one passed in, with persistent classes created at run time; their members and unique indexes
 * come from equipment and scheme field descriptions. PrepareSchema and CreateSchema turn class
 * metadata into adjusted DBTable copies and hand them to a data store. The remaining methods are
 * standalone utilities: provider and connection-string handling, deep cloning of persistent
 * objects between sessions, DataTable and DataRow copying, and session lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
  public static class VspDataHelper
  {
    /// <summary>
    /// Member name of the non-persistent nullable double that CreateSpDataSchemeInfoClassInternal
    /// adds to each scheme archive class.
    /// </summary>
    public const string NameOfArchivePeriod = "ArchivePeriod";

    public const string NameOfEvents = "Events";

    public const string NameOfSchemeEvents = "Scheme_Events";

    /// <summary>
    /// Suffix appended to a store field name to name its non-persistent companion member of a
    /// collection or group type. For example, the Events store field gets a companion named Events
    /// followed by this suffix.
    /// </summary>
    public const string ObjectPostfix = "_Object";

    /// <summary>
    /// Имя секции строки подключения, содержащиее параметры для схемы.<br />
    /// Параметры этой секции: schema=[имя схемы]
    /// </summary>
    public const string ConnectionStringSchema = "VspSchema";

    public const string NameOfOnOffRecords = "OnOffRecords";

    public const string NameOfCAARecords = "CAARecords";

    public const string NameOfInvalidData = "InvalidData";

    /// <summary>
    /// Список сборок, из которых загружается описание классов данных приложения.
    /// </summary>
    public static Assembly[] XpoAssemblies { get; private set; }

    /// <summary>
    /// Содержит элементы, позволяющие загружать объекты типизирвано.
    /// </summary>
    public static XpoClasses XpoClasses { get; private set; }

    /// <summary>
    /// Словарь объектов схемотехники слоя данных приложения.
    /// </summary>
    public static ReflectionDictionary XpoDictionary { get; private set; }

    /// <summary>
    /// Read-only map from a table name to a set of its field names, built once in the static
    /// constructor. The dictionary cannot be changed, but the HashSet values inside it remain
    /// mutable.
    /// </summary>
    public static ReadOnlyDictionary<string, HashSet<string>> TriggerFields { get; private set; }

    /// <summary>
    /// Built once in the static constructor as a plain HashSet, so lookups are case-sensitive and
    /// any caller can change its content.
    /// </summary>
    public static HashSet<string> SkipEventsForTables { get; private set; }

    /// <summary>
    /// Keyed by the table name the DbLoRaServer class maps to, with an array of further names
    /// listed for that table.
    /// </summary>
    public static ReadOnlyDictionary<string, string[]> OldTableNames { get; private set; }

    /// <summary>
    /// Order matters here. XpoAssemblies must be set before CreateDictionarySpDef reads it, and
    /// XpoClasses needs the finished dictionary. OldTableNames reads a table name through
    /// XpoClasses, so it must be filled last.
    /// </summary>
    static VspDataHelper()
    {
      XpoAssemblies = new[] { typeof (XPObjectType).Assembly, typeof (DbUser).Assembly };
      XpoDictionary = CreateDictionarySpDef();
      XpoClasses = new XpoClasses(XpoDictionary);

      var dict = new Dictionary<string, HashSet<string>>();

      dict["EquipAssign"] = new HashSet<string>(new[] { "EquipId" });
      dict["EquipCustomProperty"] = new HashSet<string>(new[] { "EquipId", "CustomPropertyId" });
      dict["EquipProperty"] = new HashSet<string>(new[] { "EquipId", "Name" });
      dict["EquipSetting"] = new HashSet<string>(new[] { "EquipId" });
      dict["GroupConnectionProperty"] = new HashSet<string>(new[] { "GroupConnectionId", "Name" });
      dict["MeasureSchemeCustomProperty"] = new HashSet<string>(new[] { "MeasureSchemeId", "CustomPropertyId" });
      dict["MeasureSchemeProperty"] = new HashSet<string>(new[] { "MeasureSchemeId", "Name" });
      dict["SetEquip"] = new HashSet<string>(new[] { "SetId", "EquipId" });
      dict["SystemNodeProperty"] = new HashSet<string>(new[] { "SystemNodeId", "Name" });
      dict["SystemProperty"] = new HashSet<string>(new[] { "Name" });
      dict["UserProperty"] = new HashSet<string>(new[] { "UserId", "Name" });
      dict["SetDataSourceItem"] = new HashSet<string>(new[] { "SetDataSourceId" });

      TriggerFields = new ReadOnlyDictionary<string, HashSet<string>>(dict);

      SkipEventsForTables = new HashSet<string> 
      {
        "XPObjectType",

        "SystemDataEvent",
        "SystemMessage",
        "SystemMessageUser",
        "SystemMessageCodeValue",

        "TableField",
        "TemperatureOutsideValue",

        "Error",
        "MeasureUnit",
        "MeasureUnitGroup",
        "DispatcherGraphValue",
        "UserAccountEvent"
      };

      var old = new Dictionary<string, string[]>();
      var key = XpoClasses.DbLoRaServer.TableName;
      old[key] = new[] { "LoraServer" };
      OldTableNames = new ReadOnlyDictionary<string, string[]>(old);
    }

    #region xpoDictionary

    /// <summary>
    /// Builds a fresh dictionary from XpoAssemblies on each call, so callers do not share or change
    /// XpoDictionary. CreateDictionarySpData builds its dictionary the same way.
    /// </summary>
    public static ReflectionDictionary CreateDictionarySpDef()
    {
      var xpoDictionary = new ReflectionDictionary();
      CreateXPClasses(xpoDictionary, XpoAssemblies);
      return xpoDictionary;
    }

    public static ReflectionDictionary CreateDictionarySpData()
    {
      var xpoDictionary = new ReflectionDictionary();
      CreateXPClasses(xpoDictionary, XpoAssemblies);
      return xpoDictionary;
    }

    /// <summary>
    /// Collects each non-interface type in the given assemblies that implements IXPSimpleObject or
    /// IXPOServiceClass, then registers them all with one CollectClassInfos call. The HashSet drops
    /// duplicates when the same assembly appears twice in the array.
    /// </summary>
    public static void CreateXPClasses(this XPDictionary xpoDictionary, Assembly[] sourceAssemblies)
    {
      var types = new HashSet<Type>();
      
      foreach (var sourceAssembly in sourceAssemblies) {
        // Assembly.GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot
        // be loaded, so one broken type stops the whole scan.
        var typesOfAssembly = sourceAssembly.GetTypes();
        foreach (var t in typesOfAssembly) {
          if (t.IsInterface) {
            continue;
          }

          if (t.IsAssignableTo(typeof (IXPSimpleObject))
            || t.IsAssignableTo(typeof (IXPOServiceClass))) {
            types.Add(t);
          }
        }
      }
      
      xpoDictionary.CollectClassInfos(types.ToArray());
    }

    /// <summary>
    /// Returns the class for the current-values table, named Db plus the table name. If a lookup by
    /// that name with an empty assembly name finds a class, it is returned unchanged, so repeat
    /// calls do not create it again. Returns null when DbTable_CurVal_ParamsBase is not registered
    /// in the dictionary.
    /// </summary>
    public static XPClassInfo CreateSpDataCurrentClass(this XPDictionary xpoDictionary)
    {
      var tableName = EquipTypeInfo.GetCurrentTableName();
      var className = "Db" + tableName;
      var classInfo = xpoDictionary.QueryClassInfo("", className);

      if (classInfo != null) {
        return classInfo;
      }

      var current = xpoDictionary.QueryClassInfo(typeof (DbTable_CurVal_ParamsBase));
      if (current == null) {
        return null;
      }

      // The new class inherits all members of the base class and is mapped to the table by the
      // PersistentAttribute.
      classInfo = xpoDictionary.CreateClass(current, "Db" + tableName,
        new PersistentAttribute(tableName));

      var keyMemberInfo = classInfo.GetMember("Key");
      var pollDataTypeMemberInfo = classInfo.GetMember(DbTable_CurVal_ParamsBase.StoreFields.PollDataType);
      // Puts a unique index on Key extended with the PollDataType column, so no two rows can share
      // the same Key and poll data type pair. The HasAttribute check keeps a second index off Key
      // when one is already declared there.
      if (keyMemberInfo != null && pollDataTypeMemberInfo != null && !keyMemberInfo.HasAttribute(typeof(IndexedAttribute))) {
        var indexedAttribute = new IndexedAttribute(
          pollDataTypeMemberInfo.MappingField);
        indexedAttribute.Name = "iTable_CurVal_Params1";
        indexedAttribute.Unique = true;
        keyMemberInfo.AddAttribute(indexedAttribute);
      }

      return classInfo;
    }

    /// <summary>
    /// Same pattern as CreateSpDataCurrentClass, applied to the LoRa messages table and derived
    /// from DbTable_LoRa_MessageBase.
    /// </summary>
    public static XPClassInfo CreateSpDataLoRaClass(this XPDictionary xpoDictionary)
    {
      var tableName = EquipTypeInfo.GetLoRaTableName();
      var className = "Db" + tableName;
      var classInfo = xpoDictionary.QueryClassInfo("", className);

      if (classInfo != null) {
        return classInfo;
      }

      var current = xpoDictionary.QueryClassInfo(typeof(DbTable_LoRa_MessageBase));
      if (current == null) {
        return null;
      }

      classInfo = xpoDictionary.CreateClass(current, "Db" + tableName,
        new PersistentAttribute(tableName));

      const string IndexName = "iTable_LoRa_Messages2";
      var keyMemberInfo = classInfo.GetMember("Key");
      var memberInfo1 = classInfo.GetMember(DbTable_LoRa_MessageBase.StoreFields.IsDone);
      var memberInfo2 = classInfo.GetMember(DbTable_LoRa_MessageBase.StoreFields.ContentType);
      // The unique index covers Key, then ContentType, then IsDone. All three members must exist,
      // and Key must not already carry an index.
      if (keyMemberInfo != null && memberInfo2 != null && memberInfo1 != null && !keyMemberInfo.HasAttribute(typeof(IndexedAttribute))) {
        var indexedAttribute = new IndexedAttribute(
        memberInfo2.MappingField, memberInfo1.MappingField);
        indexedAttribute.Name = IndexName;
        indexedAttribute.Unique = true;
        keyMemberInfo.AddAttribute(indexedAttribute);
      }

      return classInfo;
    }

    /// <summary>
    /// Builds the archive class for one equipment table and archive type. It returns null when the
    /// key type is not Time, when the table has no fields, when the archive field list is empty, or
    /// when the base class is missing. A class already created under the same name is returned as
    /// it is.
    /// </summary>
    public static XPClassInfo CreateSpDataTableInfoClass(
      this XPDictionary xpoDictionary, TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType)
    {
      if (tableInfo.KeyType != TableKeyTypeEnum.Time || tableInfo.Fields.Count == 0) {
        return null;
      }

      var tableName = EquipTypeInfo.GetArchiveTableName(tableInfo, archiveTableType);
      var className = "Db" + tableName;
      var tableClassInfo = xpoDictionary.QueryClassInfo("", className);

      if (tableClassInfo != null) {
        return tableClassInfo;
      }

      var fields = tableInfo.EquipTypeInfo.GetArchiveFields(tableInfo, archiveTableType);
      if (fields == null || fields.Length == 0) {
        return null;
      }

      XPClassInfo baseClassInfo;
      // Present archives derive from DbBaseArchivePresent, and every other archive type derives
      // from DbBaseArchive. This choice decides whether the SourceTime index below can be built.
      if (archiveTableType == ArchiveTableTypeEnum.Present) {
        baseClassInfo = xpoDictionary.QueryClassInfo(typeof (DbBaseArchivePresent));
      } else {
        baseClassInfo = xpoDictionary.QueryClassInfo(typeof(DbBaseArchive));
      }
      if (baseClassInfo == null) {
        return null;
      }

      tableClassInfo = xpoDictionary.CreateClass(baseClassInfo, "Db" + tableName,
        new PersistentAttribute(tableName));

      foreach (var fieldInfo in fields) {
        // Fields with blank names are skipped, so no unnamed member is created.
        if (fieldInfo.Name.IsNullOrWhiteSpace()) {
          continue;
        }

        var xpoFieldInfo = CreateFieldInfo(fieldInfo.Name, fieldInfo.DataType);
        // Fields not marked as stored still become members, but non-persistent ones, so they get
        // no column.
        if (!fieldInfo.IsStored) {
          xpoFieldInfo.NonPersistent = true;
        }

        // Debug-only guard: a type that CreateFieldInfo did not handle must be Nullable<T>, except
        // for Time and names ending in _Events. For example, an int field throws here and int?
        // passes. A string field passes because CreateFieldInfo marks it as processed.
        if (VspGlobal.IsDebug && !xpoFieldInfo.IsProcessedType && Nullable.GetUnderlyingType(xpoFieldInfo.Type) == null &&
            xpoFieldInfo.Name != "Time" && !xpoFieldInfo.Name.EndsWith("_Events")) {
          throw new ArgumentException(string.Format(
            "Поле \"{0}\" типа прибора \"{1}\" не может быть разрешенным NULL."
            , xpoFieldInfo.Name, tableInfo.EquipTypeInfo.Name));
        }
        tableClassInfo.CreateMember(xpoFieldInfo.Name, xpoFieldInfo.Type, xpoFieldInfo.NonPersistent, xpoFieldInfo.Attributes.ToArray());
      }

      const string IndexName = "iTableIndex1";
      var keyMemberInfo = tableClassInfo.GetMember("Key");
      var memberInfo1 = tableClassInfo.GetMember(DbBaseArchive.StoreFields.Time);
      var memberInfo2 = tableClassInfo.GetMember(DbBaseArchive.StoreFields.RowVersion);
      var memberInfo3 = tableClassInfo.GetMember(DbBaseArchive.StoreFields.Property);

      // Adds a unique index over Key, Time, RowVersion and Property, named iTableIndex1 for every
      // table. PrepareSchema later replaces the TableIndex part with the table name when that name
      // starts with Table.
      if (keyMemberInfo != null && memberInfo1 != null && memberInfo2 != null && memberInfo3 != null &&
          !keyMemberInfo.HasAttribute(typeof(IndexedAttribute))) {
        var indexedAttribute = new IndexedAttribute(
          memberInfo1.MappingField, memberInfo2.MappingField, memberInfo3.MappingField);
        indexedAttribute.Name = IndexName;
        indexedAttribute.Unique = true;
        keyMemberInfo.AddAttribute(indexedAttribute);
      }

      // Present archives also get a non-unique index over SourceTime and SourceRowVersion, named
      // iTableIndex2. It is added only if SourceTime carries no index yet.
      if (archiveTableType == ArchiveTableTypeEnum.Present) {
        var smeSourceTimeMemberInfo = tableClassInfo.GetMember(DbBaseArchivePresent.StoreFields.SourceTime);
        var smeSourceRowVersionMemberInfo =
          tableClassInfo.GetMember(DbBaseArchivePresent.StoreFields.SourceRowVersion);
        if (smeSourceTimeMemberInfo != null && smeSourceRowVersionMemberInfo != null &&
            !smeSourceTimeMemberInfo.HasAttribute(typeof(IndexedAttribute))) {
          var indexedAttribute = new IndexedAttribute(
            smeSourceRowVersionMemberInfo.MappingField);
          indexedAttribute.Name = "iTableIndex2";
          indexedAttribute.Unique = false;
          smeSourceTimeMemberInfo.AddAttribute(indexedAttribute);
        }    
      }

      return tableClassInfo;
    }

    /// <summary>
    /// Builds the archive class of a measure scheme for one archive type. Schemes without the
    /// Archive measure flag, or without fields, give null, and an existing class with the same name
    /// is reused.
    /// </summary>
    public static XPClassInfo CreateSpDataSchemeInfoClass(this XPDictionary xpoDictionary, SchemeInfo schemeInfo,
      ArchiveTypeEnum archiveType)
    {
      if (!schemeInfo.MeasureType.HasFlag(MeasureTypeEnum.Archive)) {
        return null;
      }

      var allFields = schemeInfo.GetFields(null, null);
      if (allFields.Count == 0) {
        return null;
      }

      var tableName = SchemeHelper.GetArchiveTableName(schemeInfo, archiveType);
      var className = "Db" + tableName;
      var tableClassInfo = xpoDictionary.QueryClassInfo("", className);
      if (tableClassInfo != null) {
        return tableClassInfo;
      }

      // Fields without a channel key come first, then those with one, each group keeping its
      // original order. For example, fields A (channel), B (none) and C (channel) are added as B,
      // A, C, which sets the member order of the class.
      var sortedFields = new List<SchemeFieldInfo>();

      sortedFields.AddRange(allFields.Where(c => c.SchemeParam.ChannelKey == null));
      sortedFields.AddRange(allFields.Where(c => c.SchemeParam.ChannelKey != null));

      return CreateSpDataSchemeInfoClassInternal(
        xpoDictionary, tableName, className, schemeInfo.Guid, archiveType, sortedFields);
    }

    /// <summary>
    /// Creates a class without fields over the same archive table. It is named Temp_Db plus the
    /// table name, so its name differs from the Db-prefixed class that CreateSpDataSchemeInfoClass
    /// builds. It carries only the fixed members and indexes.
    /// </summary>
    public static XPClassInfo CreateSpDataSchemeInfoClassBase(this XPDictionary xpoDictionary, 
      Guid guid, ArchiveTypeEnum archiveType)
    {
      var tableName = SchemeHelper.GetArchiveTableName(guid, archiveType);
      var className = "Temp_Db" + tableName;
      var tableClassInfo = xpoDictionary.QueryClassInfo("", className);
      if (tableClassInfo != null) {
        return tableClassInfo;
      }

      return CreateSpDataSchemeInfoClassInternal(
        xpoDictionary, tableName, className, guid, archiveType, null);
    }

    /// <summary>
    /// Shared by both scheme builders. It derives from DbArchiveMeasureScheme, adds the fixed
    /// companion members, then one member per sorted field (none when sortedFields is null), then
    /// the indexes. Returns null when the base class is not registered.
    /// </summary>
    private static XPClassInfo CreateSpDataSchemeInfoClassInternal(
      XPDictionary xpoDictionary, string dbArchiveTableName, string dbArchiveTableClassName,
      Guid guid, ArchiveTypeEnum archiveType,
      List<SchemeFieldInfo> sortedFields)
    {
      var baseClassInfo = xpoDictionary.QueryClassInfo(typeof (DbArchiveMeasureScheme));
      if (baseClassInfo == null) {
        return null;
      }

      var tableClassInfo = xpoDictionary.CreateClass(baseClassInfo, dbArchiveTableClassName,
        new PersistentAttribute(dbArchiveTableName));

      // The third CreateMember argument marks each of these fixed members non-persistent, so none
      // of them adds a column.
      tableClassInfo.CreateMember(NameOfArchivePeriod, typeof (double?), true);
      tableClassInfo.CreateMember(DbArchiveMeasureScheme.StoreFields.SourceEvents + ObjectPostfix,
        typeof (BitNumberGroupCollection), true);
      tableClassInfo.CreateMember(DbArchiveMeasureScheme.StoreFields.Events + ObjectPostfix,
        typeof (MeasureSchemeEventCollection), true);
      tableClassInfo.CreateMember(DbArchiveMeasureScheme.StoreFields.InvalidData, typeof (InvalidDataEnum), true);
      tableClassInfo.CreateMember(DbArchiveMeasureScheme.StoreFields.InvalidData + ObjectPostfix, typeof (BitNumberGroup), true);
      tableClassInfo.CreateMember(DbArchiveMeasureScheme.StoreFields.OnOffRecords + ObjectPostfix,
        typeof (MeasureSchemeOnOffRecordCollection), true);
      tableClassInfo.CreateMember(DbArchiveMeasureScheme.StoreFields.CAARecords + ObjectPostfix,
        typeof (MeasureSchemeCommercialApprovalAbsenceRecordCollection), true);

      if (sortedFields != null) {
        foreach (var schemeFieldInfo in sortedFields) {
          if (schemeFieldInfo.Name.IsNullOrWhiteSpace()) {
            continue;
          }

          // The column name comes from the scheme parameter, called with an empty prefix and the
          // total flag. The type comes from the common parameter's data type.
          var fieldInfo = CreateFieldInfo(
            schemeFieldInfo.SchemeParam.GetFieldName(string.Empty, schemeFieldInfo.IsTotal),
            schemeFieldInfo.SchemeParam.CommonParam.DataType);

          // Same debug guard as for equipment tables, but without the Time exception. The message
          // names the scheme by its Guid.
          if (VspGlobal.IsDebug && !fieldInfo.IsProcessedType && Nullable.GetUnderlyingType(fieldInfo.Type) == null &&
              !fieldInfo.Name.EndsWith("_Events")) {
            throw new ArgumentException(string.Format(
              "Поле \"{0}\" схемы \"{1}\" не может быть разрешенным NULL."
              , fieldInfo.Name, guid));
          }
          tableClassInfo.CreateMember(fieldInfo.Name, fieldInfo.Type, fieldInfo.NonPersistent,
            fieldInfo.Attributes.ToArray());
        }
      }

      // The {0} placeholder takes the table name, so each scheme table gets its own index names.
      // For a table named T, the indexes are iT1 and iT2.
      const string IndexName = "i{0}";
      var keyMemberInfo = tableClassInfo.GetMember("Key");
      var memberInfo1 = tableClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.Time);
      var memberInfo2 = tableClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.RowVersion);
      var memberInfo3 = tableClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.Property);

      // Unlike the equipment builder, there is no HasAttribute check here. The unique index over
      // Key, Time, RowVersion and Property is added whenever all four members exist.
      if (keyMemberInfo != null && memberInfo1 != null && memberInfo2 != null && memberInfo3 != null) {
        var indexedAttribute = new IndexedAttribute(
          memberInfo1.MappingField, memberInfo2.MappingField, memberInfo3.MappingField);
        indexedAttribute.Name = string.Format(IndexName + "1", dbArchiveTableName);
        indexedAttribute.Unique = true;
        keyMemberInfo.AddAttribute(indexedAttribute);
      }

      var smeSourceTimeMemberInfo = tableClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.SourceTime);
      var smeSourceRowVersionMemberInfo = tableClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.SourceRowVersion);
      // Non-unique index over SourceTime and SourceRowVersion, added when both members exist.
      if (smeSourceTimeMemberInfo != null && smeSourceRowVersionMemberInfo != null) {
        var indexedAttribute = new IndexedAttribute(
          smeSourceRowVersionMemberInfo.MappingField);
        indexedAttribute.Name = string.Format(IndexName + "2", dbArchiveTableName);
        indexedAttribute.Unique = false;
        smeSourceTimeMemberInfo.AddAttribute(indexedAttribute);
      }

      return tableClassInfo;
    }

    /// <summary>
    /// Maps a table field data type to an XpoFieldInfo. Strings and byte arrays get a SizeAttribute
    /// taken from the type's Size, and nullable unsigned integers get a converter to the signed
    /// type of the same width. Only these six types are marked IsProcessedType; any other type
    /// keeps no attributes and is checked by the callers' debug guard.
    /// </summary>
    private static XpoFieldInfo CreateFieldInfo(string fieldName, TableFieldDataType dataType)
    {
      var xpoFieldInfo = new XpoFieldInfo();
      xpoFieldInfo.Name = fieldName;

      xpoFieldInfo.IsProcessedType = true;
      xpoFieldInfo.Type = dataType.Type;

      if (xpoFieldInfo.Type == typeof (string)) {
        xpoFieldInfo.Attributes.Add(
          new SizeAttribute(dataType.Size));
      }
      else if (xpoFieldInfo.Type == typeof (byte[])) {
        xpoFieldInfo.Attributes.Add(
          new SizeAttribute(dataType.Size));
      }
      else if (xpoFieldInfo.Type == typeof (byte?)) {
        xpoFieldInfo.Attributes.Add(
          new ValueConverterAttribute(typeof (ByteToSByteValueConverter)));
      }
      else if (xpoFieldInfo.Type == typeof (ushort?)) {
        xpoFieldInfo.Attributes.Add(
          new ValueConverterAttribute(typeof (UInt16ToInt16ValueConverter)));
      }
      else if (xpoFieldInfo.Type == typeof (uint?)) {
        xpoFieldInfo.Attributes.Add(
          new ValueConverterAttribute(typeof (UInt32ToInt32ValueConverter)));
      }
      else if (xpoFieldInfo.Type == typeof (ulong?)) {
        xpoFieldInfo.Attributes.Add(
          new ValueConverterAttribute(typeof (UInt64ToInt64ValueConverter)));
      }
      else {
        xpoFieldInfo.IsProcessedType = false;
      }

      return xpoFieldInfo;
    }

    #endregion

    #region ObjectSet

    /// <summary>
    /// Null is rejected first. The cast then throws InvalidCastException when the collection is not
    /// an ObjectSet.
    /// </summary>
    public static ObjectSet CreateNewObjectSet(this ICollection collection)
    {
      if (collection == null) {
        throw new ArgumentNullException("collection");
      }

      return CreateNewObjectSet((ObjectSet) collection);
    }

    /// <summary>
    /// Returns a new ObjectSet with the same capacity that holds the same object references. Adding
    /// or removing items in one set leaves the other unchanged.
    /// </summary>
    public static ObjectSet CreateNewObjectSet(this ObjectSet objectSet)
    {
      if (objectSet == null) {
        throw new ArgumentNullException("objectSet");
      }

      var newObjectSet = new ObjectSet(objectSet.Count);
      foreach (var obj in objectSet) {
        newObjectSet.Add(obj);
      }

      return newObjectSet;
    }

    #endregion

    #region Id

    /// <summary>
    /// Converts the key to Int32 before boxing it, so a long or short key comes back as a boxed
    /// int. A key outside the Int32 range makes Convert throw OverflowException.
    /// </summary>
    public static object GetId(XPClassInfo classInfo, object obj)
    {
      return Convert.ToInt32(classInfo.GetId(obj));
    }

    /// <summary>
    /// Reads the key through the object's own class info, without conversion. obj must be a
    /// PersistentBase, or the cast throws.
    /// </summary>
    public static object GetId(object obj)
    {
      var bs = ((PersistentBase) obj).ClassInfo;
      return bs.GetId(obj);
    }

    #endregion

    #region Size

    /// <summary>
    /// Returns the column size of a persistent member. fieldName must name a persistent member of
    /// the object's class.
    /// </summary>
    public static int GetSizeOfField<T>(this T persistentObject, string fieldName) where T : PersistentBase
    {
      var memberInfo = persistentObject.ClassInfo.GetPersistentMember(fieldName);

      return memberInfo.MappingFieldSize;
    }

    #endregion

    /// <summary>
    /// Unboxes the RowVersion member value as int, so the member must exist and hold a non-null
    /// int.
    /// </summary>
    public static int GetRowVersion<T>(this T persistentObject) where T : XPBaseObject
    {
      return (int)persistentObject.GetMemberValue("RowVersion");
    }

    #region ProviderFactory

    /// <summary>
    /// Maps the XPO provider name to a factory. MSAccess and any unknown name give null.
    /// </summary>
    public static IVspProviderFactory GetVspProviderFactory(string xpoProviderType)
    {
      IVspProviderFactory result = null;
      switch (xpoProviderType) {
        case "MSSqlServer": {
          result = new VspMSSqlProviderFactory();
            break;
          }
        case "Firebird": {
          result = new VspFirebirdProviderFactory();
          break;
        }
        case "Postgres": {
          result = new VspPostgreSqlProviderFactory();
          break;
        }
      }

      return result;
    }

    /// <summary>
    /// Dispatches on Provider. Only the Access branch ignores pooling, and an unknown provider
    /// gives null.
    /// </summary>
    public static string GetConnectionString(this DataSourceConfiguration configuration, bool? pooling = null)
    {
      switch (configuration.Provider) {
        case "MSSqlServer": {
          return VspMSSqlConnectionProvider.VspGetConnectionString(configuration, pooling);
        }
        case "MSAccess": {
          return VspAccessConnectionProvider.VspGetConnectionString(configuration);
        }
        case "Firebird": {
          return VspFirebirdConnectionProvider.VspGetConnectionString(configuration, pooling);
        }
        case "Postgres": {
          return VspPostgreSqlConnectionProvider.VspGetConnectionString(configuration, pooling);
        }
      }

      return null;
    }

    /// <summary>
    /// Display name for a provider. Unknown names are returned unchanged.
    /// </summary>
    public static string GetProviderDescription(string xpoProviderType)
    {
      switch (xpoProviderType) {
        case "MSSqlServer":
          return "Microsoft SQL Server";
        case "MSAccess":
          return "Microsoft Access";
        case "Firebird":
          return "Firebird";
        case "Postgres":
          return "PostgreSQL/Postgres Pro";
        default:
          return xpoProviderType;
      }
    }
    #endregion

    #region remove extra from connection string

    public static string ConnectionStringRemoveExtraParts(string connectionString)
    {
      return ConnectionStringRemoveExtraParts(new ConnectionStringParser(connectionString));
    }

    /// <summary>
    /// Removes the XpoProvider and VspSchema parts and returns the rest. The parser passed in is
    /// changed in place, so it no longer holds those parts afterwards.
    /// </summary>
    public static string ConnectionStringRemoveExtraParts(ConnectionStringParser helper)
    {
      helper.RemovePartByName("XpoProvider");
      helper.RemovePartByName(ConnectionStringSchema);
      return helper.GetConnectionString();
    }

    /// <summary>
    /// Returns the string without the VspSchema part and hands that part's value back through
    /// schema. GetConnectionProvider depends on this, because the schema part must not reach XPO.
    /// </summary>
    public static string ConnectionStringRemoveSchema(string connectionString, out string schema)
    {
      var helper = new ConnectionStringParser(connectionString);
      schema = helper.GetPartByName(ConnectionStringSchema);
      helper.RemovePartByName(ConnectionStringSchema);
      return helper.GetConnectionString();
    }

    public static string ConnectionStringRemovePassword(string connectionString)
    {
      return ConnectionStringRemovePassword(new ConnectionStringParser(connectionString));
    }

    /// <summary>
    /// Overwrites both the password and pwd parts with a fixed mask text and returns the rebuilt
    /// string. The parser passed in keeps the masked values.
    /// </summary>
    public static string ConnectionStringRemovePassword(ConnectionStringParser helper)
    {
      helper.UpdatePartByName("password", "***REMOVED***");
      helper.UpdatePartByName("pwd", "***REMOVED***");
      return helper.GetConnectionString();
    }

    #endregion
    
    /// <summary>
    /// Builds an XPO data store from a connection string that may carry a VspSchema part. That part
    /// is removed before XpoDefault sees the string, then applied only when the resulting store is
    /// the PostgreSQL provider; other providers ignore it. A failure returns null, unless
    /// throwOnError is set, in which case the original exception is rethrown.
    /// </summary>
    public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption = AutoCreateOption.SchemaAlreadyExists, bool throwOnError = false)
    {
      IDataStore result = null;
      try {
        string schema;
        connectionString = ConnectionStringRemoveSchema(connectionString, out schema);
        result = XpoDefault.GetConnectionProvider(connectionString, autoCreateOption);

        if (!schema.IsNullOrWhiteSpace()) {
          if (result is VspPostgreSqlConnectionProvider provider) {
            provider.SetSchema(schema);
          }
        }
      }
      catch {
        if (throwOnError) {
          throw;
        }
      }

      return result;
    }

    /// <summary>
    /// Closes the ADO.NET connection of SQL-based stores only, and only when it is not already
    /// closed; other stores are left untouched. Close errors are swallowed, except cancellation
    /// exceptions, which are rethrown.
    /// </summary>
    public static void CloseDataStoreConnection(IDataStore dataStore)
    {
      var sqlDs = dataStore as ConnectionProviderSql;
      if (sqlDs != null) {
        try {
          if (sqlDs.Connection != null && sqlDs.Connection.State != ConnectionState.Closed) {
            sqlDs.Connection.Close();
          }
        }
        catch (Exception ex) {
          if (VspCommonHelper.IsCancelException(ex)) {
            throw;
          }
          // игнорируем случайные ошибки закрытия
        }
      }
    }

    /// <summary>
    /// Creates a second provider over the same connection object and AutoCreateOption. The argument
    /// and the created provider must both be of the expected types, or InvalidCastException is
    /// thrown. The original is flagged so that disposing it does not close the connection the copy
    /// still uses.
    /// </summary>
    public static IVspProvider GetProviderCopy(IVspProvider vspProvider)
    {
      var provider = vspProvider as ConnectionProviderSql;
      if (provider == null) {
        throw new InvalidCastException("vspProvider");
      }

      var result = XpoDefault.GetConnectionProvider(provider.Connection, provider.AutoCreateOption) as IVspProvider;
      if (result == null) {
        throw new InvalidCastException("vspProvider");
      }

      // соединение с сервером у сервиса и провайдера должно быть одно (чтобы сработали блокировки и тд)
      vspProvider.DontCloseInnerConnectionOnDispose = true;

      return result;
    }

    #region Clone Object

    /// <summary>
    /// Клонирует объект для для указанной сессии.
    /// Клонирование выполняется в два шага: создается объект и заполняется его размножаемыми полями.
    /// </summary>
    /// <typeparam name="T">Тип объекта </typeparam>
    /// <param name="targetSession">Сессия в которой загружается клонирвоанный объект.</param>
    /// <param name="source">Объект на основе которого производится клонирование.</param>
    /// <returns>Клонированный объект.</returns>
    /// <remarks>Синхронизация не производится - будет создана новая запись в БД</remarks>
    public static T CloneObject<T>(Session targetSession, T source) where T : IXPSimpleObject
    {
      return (T)CloneObjectInternal(source, targetSession, true, null);
    }

    /// <summary>
    /// Клонирует объект для для указанной сессии.
    /// Клонирование выполняется в два шага: создается объект и заполняется его размножаемыми полями.
    /// </summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    /// <param name="targetSession">Сессия в которой загружается клонирвоанный объект.</param>
    /// <param name="source">Объект на основе которого производится клонирование.</param>
    /// <param name="synchronize">Флаг, указывающий требуется ли производить синхронизацию источника с
    /// добавляемым объектом (являются ли эти объекты разными отображениями одной и той же записи в БД)</param>
    /// <returns>Клонированный объект.</returns>
    public static T CloneObject<T>(Session targetSession, T source, bool synchronize) where T : IXPSimpleObject
    {
      return (T)CloneObjectInternal(source, targetSession, synchronize, null);
    }

    /// <summary>
    /// Клонирует объект для для указанной сессии.
    /// Клонирование выполняется в два шага: создается объект и заполняется его размножаемыми полями.
    /// </summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    /// <param name="targetSession">Сессия в которой загружается клонирвоанный объект.</param>
    /// <param name="source">Объект на основе которого производится клонирование.</param>
    /// <param name="synchronize">Флаг, указывающий требуется ли производить синхронизацию источника с
    /// добавляемым объектом (являются ли эти объекты разными отображениями одной и той же записи в БД)</param>
    /// <param name="clonedObjects">Объекты, сопоставленные с уже клонированными объектами</param>
    /// <returns>Клонированный объект.</returns>
    public static T CloneObject<T>(Session targetSession, T source, bool synchronize, Dictionary<object, object> clonedObjects) where T : IXPSimpleObject
    {
      return (T)CloneObjectInternal(source, targetSession, synchronize, clonedObjects);
    }

    /// <summary>
    /// Клонирует объект для для указанной сессии.
    /// Клонирование выполняется в два шага: создается объект и заполняется его размножаемыми полями.
    /// </summary>
    /// <param name="targetSession">Сессия в которой загружается клонирвоанный объект.</param>
    /// <param name="source">Объект на основе которого производится клонирование.</param>
    /// <returns>Клонированный объект.</returns>
    public static object CloneObject(Session targetSession, IXPSimpleObject source)
    {
      return CloneObjectInternal(source, targetSession, true, null);
    }

    /// <summary>
    /// Клонирует объект для для указанной сессии.
    /// Клонирование выполняется в два шага: создается объект и заполняется его размножаемыми полями.
    /// </summary>
    /// <param name="targetSession">Сессия в которой загружается клонирвоанный объект.</param>
    /// <param name="source">Объект на основе которого производится клонирование.</param>
    /// <param name="synchronize">Флаг, указывающий требуется ли производить синхронизацию источника с
    /// добавляемым объектом (являются ли эти объекты разными отображениями одной и той же записи в БД)</param>
    /// <returns>Клонированный объект.</returns>
    public static object CloneObject(Session targetSession, IXPSimpleObject source, bool synchronize)
    {
      return CloneObjectInternal(source, targetSession, synchronize, null);
    }

    /// <summary>
    /// Клонирует объект для для указанной сессии.
    /// Клонирование выполняется в два шага: создается объект и заполняется его размножаемыми полями.
    /// </summary>
    /// <param name="targetSession">Сессия в которой загружается клонирвоанный объект.</param>
    /// <param name="source">Объект на основе которого производится клонирование.</param>
    /// <param name="synchronize">Флаг, указывающий требуется ли производить синхронизацию источника с
    /// добавляемым объектом (являются ли эти объекты разными отображениями одной и той же записи в БД)</param>
    /// <param name="clonedObjects">Объекты, сопоставленные с уже клонированными объектами</param>
    /// <returns>Клонированный объект.</returns>
    public static object CloneObject(Session targetSession, IXPSimpleObject source, bool synchronize, Dictionary<object, object> clonedObjects)
    {
      return CloneObjectInternal(source, targetSession, synchronize, clonedObjects);
    }

    /// <summary>
    /// Клонирует объект для для указанной сессии.
    /// Клонирование выполняется в два шага: создается объект и заполняется его размножаемыми полями.
    /// </summary>
    /// <param name="source">Объект на основе которого производится клонирование.</param>
    /// <param name="targetSession">Сессия в которой загружается клонирвоанный объект.</param>
    /// <param name="synchronize">Флаг, указывающий требуется ли производить синхронизацию источника с
    /// добавляемым объектом (являются ли эти объекты разными отображениями одной и той же записи в БД)</param>
    /// <returns>Клонированный объект.</returns>
    private static object CloneObjectInternal(IXPSimpleObject source, Session targetSession, 
      bool synchronize, Dictionary<object, object> clonedObjects)
    {
      if (source == null) {
        return null;
      }

      object clonedObject = null;

      // A source already in the map returns its clone at once. Each clone is registered below
      // before its members are copied, so cycles end here instead of recursing forever, such as a
      // child in an aggregated collection that refers back to its parent.
      if (clonedObjects != null && clonedObjects.TryGetValue(source, out clonedObject)) {
        return clonedObject;
      }

      // The class info comes from the target session, so the clone is built from that session's
      // dictionary.
      var ci = targetSession.GetClassInfo(source.GetType());

      // With synchronize, a source that is already saved is looked up by key in the target
      // session. A new source, or a key not found there, falls through to creating a fresh object.
      if (synchronize && !source.Session.IsNewObject(source)) {
        clonedObject = targetSession.GetObjectByKey(ci, source.Session.GetKeyValue(source));
      }

      if (clonedObject == null) {
        clonedObject = ci.CreateNewObject(targetSession);
      }

      // The map is created only now and then passed down every recursive call, so one clone
      // operation shares one map. A map supplied by the caller is filled as well.
      if (clonedObjects == null) {
        clonedObjects = new Dictionary<object, object>();
      }

      clonedObjects.Add(source, clonedObject);

      foreach (var pi in ci.PersistentProperties) {
        // Key and service fields are skipped, so the clone keeps its own key and its own
        // service-field values.
        if (!(pi is ServiceField) && !pi.IsKey) {
          object value;
          // For references, when not synchronizing and the clone already holds a non-null
          // reference, that value is kept. Otherwise the referenced source object is cloned
          // through the same map. Plain values are copied as they are.
          if (pi.ReferenceType != null) {
            var val = pi.GetValue(clonedObject);
            if (val != null && !synchronize) {
              value = val;
            }
            else {
              value = CloneObjectInternal((IXPSimpleObject)pi.GetValue(source), targetSession, synchronize, clonedObjects);
            }
          }
          else {
            value = pi.GetValue(source);
          }

          pi.SetValue(clonedObject, value);
        }
      }

      // Only aggregated collections are copied: each element is cloned and added to the clone's
      // collection. The source collection is first copied into an ArrayList, so the loop does not
      // iterate the live collection. Non-aggregated collections are not touched.
      foreach (var pi in ci.CollectionProperties) {
        if (pi.HasAttribute(typeof(AggregatedAttribute))) {
          var xpCollection = (XPBaseCollection)pi.GetValue(clonedObject);
          foreach (var obj in new ArrayList((XPBaseCollection)pi.GetValue(source))) {
            xpCollection.BaseAdd(CloneObjectInternal((IXPSimpleObject)obj, targetSession, synchronize, clonedObjects));
          }
        }
      }

      return clonedObject;
    }

    #endregion

    #region DataTable

    /// <summary>
    /// Replaces the table's whole structure with that of tableFrom. Rows and columns are removed
    /// and changes accepted, then each column is re-created with the same name, type, caption,
    /// nullability, auto-increment, default, length, read-only and unique settings. Primary key
    /// columns are matched by name against the new columns.
    /// </summary>
    public static void UpdateSchema(this DataTable table, DataTable tableFrom)
    {
      table.Clear();
      table.Columns.Clear();
      table.AcceptChanges();
      foreach (DataColumn c in tableFrom.Columns) {
        var cf = new DataColumn(c.ColumnName, c.DataType);
        cf.Caption = c.Caption;
        cf.AllowDBNull = c.AllowDBNull;
        cf.AutoIncrement = c.AutoIncrement;
        cf.AutoIncrementSeed = c.AutoIncrementSeed;
        cf.AutoIncrementStep = c.AutoIncrementStep;
        cf.DefaultValue = c.DefaultValue;
        cf.MaxLength = c.MaxLength;
        cf.ReadOnly = c.ReadOnly;
        cf.Unique = c.Unique;
        table.Columns.Add(cf);
      }

      if (tableFrom.PrimaryKey.Length != 0) {
        table.PrimaryKey = tableFrom.PrimaryKey.Select(c => table.Columns[c.ColumnName]).ToArray();
      }
      else {
        tableFrom.PrimaryKey = new DataColumn[0];
      }
    }

    /// <summary>
    /// Appends a new row to to for each source row, copying only the columns both tables share by
    /// name. For example, with to holding A, B, C and source holding B, C, D, columns B and C are
    /// copied and A keeps its default. BeginLoadData and EndLoadData suspend notifications, index
    /// upkeep and constraints during the load.
    /// </summary>
    public static void CopyTo(this DataTable source, DataTable to)
    {
      var colNames = to.Columns.Cast<DataColumn>().Select(it => it.ColumnName).Intersect(
        source.Columns.Cast<DataColumn>().Select(it => it.ColumnName)).ToList();

      to.BeginLoadData();
      DataRow rowTo;
      foreach (DataRow row in source.Rows) {
        rowTo = to.NewRow();
        foreach (var colName in colNames) {
          rowTo[colName] = row[colName];
        }
        to.Rows.Add(rowTo);
      }
      to.EndLoadData();
    }

    /// <summary>
    /// Copies values between rows by column name. When colNames is null, it is computed as the
    /// names both tables share, so passing a precomputed list avoids that work across many rows.
    /// </summary>
    public static void CopyTo(this DataRow source, DataRow to, List<string> colNames = null)
    {
      colNames = colNames ?? to.Table.Columns.Cast<DataColumn>().Select(it => it.ColumnName).Intersect(
        source.Table.Columns.Cast<DataColumn>().Select(it => it.ColumnName)).ToList();

      foreach (var colName in colNames) {
        to[colName] = source[colName];
      }
    }

    /// <summary>
    /// Returns null when the table has no rows.
    /// </summary>
    public static DataRow FirstRow(this DataTable table)
    {
      return table.Rows.Cast<DataRow>().FirstOrDefault();
    }

    #endregion

    #region Session

    /// <summary>
    /// The same stored object loaded in another session (looked up by its key); null stays null.
    /// </summary>
    public static T GetFromSession<T>(this T obj, Session session) where T : IXPSimpleObject
    {
      return obj == null ? default(T) : (T)session.GetObjectByKey(obj.ClassInfo, obj.Session.GetKeyValue(obj));
    }

    /// <summary>
    /// Хранится ли в БД класс с таким именем какой-то таблицы
    /// </summary>
    /// <param name="session"></param>
    /// <param name="xpClassInfo"></param>
    /// <returns></returns>
    public static bool StorageTableExists(this Session session, XPClassInfo xpClassInfo)
    {
      // The session's data layer must be a BaseDataLayer, or the cast throws. UpdateSchema runs on
      // just this table with the first-table-not-exists flag set, and only the SchemaExists result
      // counts as existing.
      var result = ((BaseDataLayer)session.DataLayer).ConnectionProvider.UpdateSchema(true, new[] {xpClassInfo.Table}) ==
                   UpdateSchemaResult.SchemaExists;
      return result;
    }

    #endregion

    #region DBTable

    /// <summary>
    /// Builds a new DBTable with new column, primary key, index and foreign key objects copied from
    /// the source. PrepareSchema can then change sizes, nullability and index names without
    /// touching the class info's own table.
    /// </summary>
    public static DBTable CloneDbTable(DBTable table)
    {
      var result = new DBTable(table.Name);
      result.IsView = table.IsView;
      foreach (var c in table.Columns) {
        result.Columns.Add(new DBColumn(c.Name, c.IsKey, c.DBTypeName, c.Size,
            c.ColumnType,
            c.IsNullable, c.DefaultValue) {
              IsIdentity = c.IsIdentity
            });
      }

      if (table.PrimaryKey != null) {
        result.PrimaryKey = new DBPrimaryKey(table.PrimaryKey.Name, table.PrimaryKey.Columns) {
          IsUnique = table.PrimaryKey.IsUnique
        };
      }

      foreach (var i in table.Indexes) {
        result.Indexes.Add(new DBIndex(i.Name, i.Columns, i.IsUnique));
      }

      foreach (var c in table.ForeignKeys) {
        result.ForeignKeys.Add(new DBForeignKey(c.Columns, c.PrimaryKeyTable, c.PrimaryKeyTableKeyColumns) {
          Name = c.Name
        });
      }

      return result;
    }

    /// <summary>
    /// Collects field names from each CustomAttribute named NotNull on the class, including
    /// inherited ones. The value is split on commas without trimming, so a list written as A, B
    /// yields A and a name that starts with a space.
    /// </summary>
    public static HashSet<string> GetNotNullFiledNames(XPClassInfo xpClassInfo)
    {
      var names = new HashSet<string>();

      var attributes = xpClassInfo.ClassType.GetCustomAttributes(typeof (CustomAttribute), true) as CustomAttribute[];

      foreach (var a in attributes) {
        if (a.Name == "NotNull") {
          foreach (var name in a.Value.Split(',')) {
            names.Add(name);
          }
        }
      }

      return names;
    }
    #endregion
    /// <summary>
    /// Returns a copy of the class's table with column sizes and nullability matched to the class
    /// members, and with per-table index names. Key columns are never changed.
    /// </summary>
    public static DBTable PrepareSchema(XPClassInfo xpClassInfo)
    {
      var res = CloneDbTable(xpClassInfo.Table);

      var notNullNames = GetNotNullFiledNames(xpClassInfo);

      foreach (var col in res.Columns) {
        if (col.IsKey) {
          continue;
        }

        // isNullable stays null, leaving the column as it is, when no persistent member matches
        // the column and no NotNull entry names it.
        bool? isNullable = null;
        var member = xpClassInfo.FindMember(col.Name);
        if (member != null && member.IsPersistent) {
          var sizeAttribute = member.Attributes.OfType<SizeAttribute>().FirstOrDefault();
          // A SizeAttribute on the member overrides the column size.
          if (sizeAttribute != null && col.Size != sizeAttribute.Size) {
            col.Size = sizeAttribute.Size;
          }

          // Nullable<T> members and reference-like types (TypeCode Object, such as byte[], or
          // String) become nullable. Other value types, such as int or DateTime, become NOT NULL.
          if (Nullable.GetUnderlyingType(member.MemberType) != null) {
            isNullable = true;
          }
          else {
            var tc = Type.GetTypeCode(member.MemberType);
            if (tc == TypeCode.Object || tc == TypeCode.String) {
              isNullable = true;
            }
            else {
              isNullable = false;
            }
          }
        }

        // A NotNull custom attribute entry overrides the member type.
        if (notNullNames.Contains(col.Name)) {
          isNullable = false;
        }

        if (isNullable != null && col.IsNullable != isNullable) {
          col.IsNullable = isNullable.Value;
        }
      }

      // Fixed index names become per-table names here. For a table named TableX, the index name
      // iTableIndex1 becomes iTableX1, because TableIndex is replaced by the table name.
      if (res.Name.StartsWith("Table")) {
        foreach (var idx in res.Indexes) {
          if (idx.Name != null) {
            idx.Name = idx.Name.Replace("TableIndex", res.Name);
          }
        }
      }

      return res;
    }

    /// <summary>
    /// Updates, in one call, the tables of each persistent class in the shared XpoDictionary whose
    /// full name starts with DbUser's namespace. Each table is first adjusted by PrepareSchema.
    /// </summary>
    public static void CreateSchema(IDataStore dataStore)
    {
      string namespaceSpDef = typeof (DbUser).Namespace;

      var xpClassInfos = XpoDictionary.Classes.OfType<XPClassInfo>()
        .Where(c => c.IsPersistent && c.FullName.StartsWith(namespaceSpDef)).ToList();
      var dbTables = new List<DBTable>();

      foreach (var xpClassInfo in xpClassInfos) {
        var table = PrepareSchema(xpClassInfo);
        dbTables.Add(table);
      }

      // Passing false for the first-table-not-exists flag means a missing first table does not
      // stop the update. What is actually created still depends on the store's AutoCreateOption.
      dataStore.UpdateSchema(false, dbTables.ToArray());
    }

    #region DataTable's Columns

    /// <summary>
    /// Overload without a caption, so the caption keeps the DataColumn default, which is the column
    /// name.
    /// </summary>
    public static DataColumn AddColumn(this DataTable Table, string Name, Type type, bool AllowDBNull = false,
      bool PrimaryKey = false)
    {
      return AddColumn(Table, Name, null, type, AllowDBNull, PrimaryKey);
    }

    public static DataColumn AddColumn(this DataTable Table, string Name, string Caption, Type type,
      bool AllowDBNull = false, bool PrimaryKey = false)
    {
      if (Table == null) {
        throw new ArgumentNullException("Table");
      }

      DataColumn tmp = new DataColumn();
      tmp.DataType = type;
      tmp.ColumnName = Name;
      if (Caption != null) {
        tmp.Caption = Caption;
      }
      tmp.AllowDBNull = AllowDBNull;

      Table.Columns.Add(tmp);
      // A primary key column is appended to any existing key columns. Calling this twice with
      // PrimaryKey set therefore gives a two-column key.
      if (PrimaryKey) {
        Table.PrimaryKey = Table.PrimaryKey.Concat(new DataColumn[] { tmp }).ToArray();
      }

      return tmp;
    }

    #endregion

    #region DataRow

    #region DataRow.SetValue

    /// <summary>
    /// Null is stored as DBNull, and the cell is written only when the value differs, so an equal
    /// value causes no assignment at all. The comparison is object.Equals on boxed values, which is
    /// type-sensitive: a cell holding int 5 is skipped for 5 but rewritten for 5L.
    /// </summary>
    public static void SetValue(this DataRow row, DataColumn column, object value)
    {
      if (value == null)
        value = DBNull.Value;

      if (!object.Equals(row[column], value))
        row[column] = value;
    }

    /// <summary>
    /// Same rule as the DataColumn overload, with the column addressed by name.
    /// </summary>
    public static void SetValue(this DataRow row, string columnName, object value)
    {
      if (value == null)
        value = DBNull.Value;

      if (!object.Equals(row[columnName], value))
        row[columnName] = value;
    }

    /// <summary>
    /// Same rule as the DataColumn overload, with the column addressed by position.
    /// </summary>
    public static void SetValue(this DataRow row, int columnIndex, object value)
    {
      if (value == null)
        value = DBNull.Value;

      if (!object.Equals(row[columnIndex], value))
        row[columnIndex] = value;
    }

    #endregion

    #endregion

    #region XpoObject

    public static void SetValue(this XPBaseObject row, XPMemberInfo memberInfo, object value)
    {
      memberInfo.SetValue(row, value);
    }

    public static object GetValue(this XPBaseObject row, XPMemberInfo memberInfo)
    {
      return memberInfo.GetValue(row);
    }

    #endregion

    /// <summary>
    /// Discards pending changes first, then empties the identity map, so later loads read objects
    /// again from the store.
    /// </summary>
    public static void Clear(this Session session)
    {
      session.DropChanges();
      session.DropIdentityMap();
    }

    /// <summary>
    /// A null id list means no filter, while an empty list matches nothing.
    /// </summary>
    public static IQueryable<T> WhereIdIn<T>(this IQueryable<T> items,
      IEnumerable<int> ids) where T : IIdProvider
    {
      if (ids == null) {
        return items;
      }

      return items.Where(it => ids.Contains(it.Id));
    }

    /// <summary>
    /// Returns null for an empty source. Columns come from the first object's class info, one
    /// nullable string column per member except collections, and each value is stored as its
    /// ToString text. The source is enumerated several times (Any, First and the loop), so a lazy
    /// query runs more than once, and every object is read with the first one's members.
    /// </summary>
    public static DataTable ToDataTable<T>(this IEnumerable<T> source) where T : XPLiteObject
    {
      if (!source.Any()) {
        return null;
      }

      try {
        var first = source.First();
        var classInfo = first.ClassInfo;
        var columnMap = new Dictionary<XPMemberInfo, DataColumn>();
        var result = new DataTable();
        foreach (var xpMemberInfo in classInfo.Members) {
          if (xpMemberInfo.IsCollection) {
            continue;
          }

          columnMap[xpMemberInfo] = result.AddColumn(xpMemberInfo.Name, typeof(string), true);
        }

        foreach (var xpoObject in source) {
          var dataRow = result.NewRow();
          columnMap.ForEach(it => dataRow[it.Value] = it.Key.GetValue(xpoObject)?.ToString());
          result.Rows.Add(dataRow);
        }

        return result;
      }
      catch {
        throw;
      }
    }
  }
}
