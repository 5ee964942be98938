/*
 * Builds text reports that compare equipment and scheme definitions stored in a dispatcher
 * configuration database with the SP4 definitions exposed through EquipTypeHelper, SchemeHelper
 * and VspClient. Three Find methods list which common fields are assigned to archive fields,
 * current parameters, schemes and measure channels, grouped per equipment type. Compare walks
 * every dispatcher equipment type, uses GetTableBags and FindField to locate each archive field in
 * the SP4 archive tables, and then checks that the SP4 measure parameter carries the same
 * common-field assignments. Compare then repeats the check for scheme channels and scheme-level
 * fields. The methods share no state: each opens its own DevExpress XPO connection, session and
 * output file.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External.GallezaDispatcher;
using ObvaTo.Services.Clients;

namespace ObvaTo.External
{
    /// <summary>
    /// Each public method overwrites its report file, because every StreamWriter is opened with
    /// append set to false. The file is flushed when the writer is disposed at the end of the
    /// method.
    /// </summary>
    public static class CompareData
    {
        /// <summary>
        /// Describes one SP4 archive table for one archive type, with its fields indexed by name so
        /// FindField can look a name up directly.
        /// </summary>
        private class TableInfoBag
        {
            public ArchiveTypeEnum ArchiveType;
            public TableInfo Table;
            /// <summary>
            /// Keys are the table's field names; ToDictionary throws if a table has two fields with
            /// the same name.
            /// </summary>
            public Dictionary<string, TableFieldInfo> TableFields;
        }

        /// <summary>
        /// Result of matching one dispatcher field name against one archive table: either a located
        /// SP4 field, or a marker saying the name was deliberately not matched.
        /// </summary>
        private class FindedFieldBag
        {
            public ArchiveTypeEnum ArchiveType;
            /// <summary>
            /// Null exactly when skiped is true, because every place that builds a bag sets the two
            /// fields together.
            /// </summary>
            public TableFieldInfo TableFieldInfo;
            /// <summary>
            /// True when a rule in FindField decides this name must not be looked up in this table;
            /// Compare then reports the field as skipped rather than not found.
            /// </summary>
            public bool skiped;
        }

        /// <summary>
        /// Collects the equipment type's archive tables in the fixed order hour averages, day,
        /// month. A type with no such tables yields an empty list, and FindField then returns
        /// nothing for it.
        /// </summary>
        private static List<TableInfoBag> GetTableBags(EquipTypeInfo equipTypeInfo)
        {
            var list = new List<TableInfoBag>();
            foreach (var archType in new[] { ArchiveTypeEnum.AverageHours, ArchiveTypeEnum.Day, ArchiveTypeEnum.Month })
            {
                // FindArchiveTable returns null when the type has no table of that kind; such
                // kinds are left out rather than added with a null table.
                var table = equipTypeInfo.FindArchiveTable(archType);
                if (table != null)
                {
                    list.Add(new TableInfoBag()
                    {
                        ArchiveType = archType,
                        Table = table,
                        TableFields = table.Fields.ToDictionary(field => field.Name)
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// Splits a dispatcher field name on commas and tries each part against every table bag,
        /// producing at most one bag per part and table. A part may be matched as an indexed time
        /// field, marked skipped, or matched by its corrected name exactly or through
        /// PollDataCommonHelper.EqualFieldNames. When nothing matches, no bag is added for that
        /// table. For example, "ДатаВремя2,V12" against two tables can yield up to four bags.
        /// </summary>
        private static List<FindedFieldBag> FindField(string vdFieldName, DbEquipType dbEquipType, List<TableInfoBag> tableBags)
        {
            var list = new List<FindedFieldBag>();
            // Reused as the out target for every lookup, so its value after a failed TryGetValue
            // is null and only a successful lookup is stored in a bag.
            TableFieldInfo tableFieldInfo = null;
            // A single name without commas is handled as a one-part list.
            foreach (var name in vdFieldName.Split(','))
            {
                foreach (var tableBag in tableBags)
                {
                    // Names starting with the prefix ДатаВремя followed by a number map onto the
                    // SP4 archive time field with that index. If the rest is blank or not a
                    // number, or neither SP4 spelling exists, the name falls through to the
                    // general path below.
                    if (name.StartsWith("ДатаВремя"))
                    {
                        // For "ДатаВремя2" the prefix is removed to leave "2", which parses to
                        // index 2.
                        var indexStr = name.Replace("ДатаВремя", "");
                        if (!indexStr.IsNullOrWhiteSpace() && Int32.TryParse(indexStr, out int index))
                        {
                            // First spelling tried is the time store field name with the index
                            // appended directly, for example the time name followed by 2.
                            var sp4Name = $"{SpData.DbBaseArchive.StoreFields.Time}{index.ToString()}";
                            if (tableBag.TableFields.TryGetValue(sp4Name, out tableFieldInfo))
                            {
                                list.Add(new FindedFieldBag()
                                {
                                    ArchiveType = tableBag.ArchiveType,
                                    TableFieldInfo = tableFieldInfo,
                                    skiped = false
                                });
                                // Moves on to the next table bag, so the general name correction
                                // below never runs for a time name that was found.
                                continue;
                            }
                            // Second spelling puts an underscore between the time field name and
                            // the index; it is tried only when the first spelling is absent.
                            sp4Name = $"{SpData.DbBaseArchive.StoreFields.Time}_{index.ToString()}";
                            if (tableBag.TableFields.TryGetValue(sp4Name, out tableFieldInfo))
                            {
                                list.Add(new FindedFieldBag()
                                {
                                    ArchiveType = tableBag.ArchiveType,
                                    TableFieldInfo = tableFieldInfo,
                                    skiped = false
                                });
                                continue;
                            }
                        }
                    }
                    // A throwaway ExternalEquip carries the SP4 equipment type so
                    // CorrectVdFieldName can apply type-specific name corrections. It is rebuilt
                    // for every name and table pair.
                    var equip = new ExternalEquip
                    {
                        EquipType = ExternalDataObject.FromObject<ExternalEquipType>(null, dbEquipType)
                    };
                    // Translates the dispatcher name for this table. The result carries the
                    // corrected FieldName and the two flags tested next, and its FieldName may be
                    // rewritten further below.
                    var correctSp3FieldNameResult = ExternalConnectionGallezaDispatcher.CorrectVdFieldName(equip, tableBag.Table, null, name);
                    // Unless the result reports both IsSp3FieldNeed and IsSp4FieldNeed and has a
                    // non-blank FieldName, the table is recorded as skipped for this name and no
                    // lookup happens.
                    if (!correctSp3FieldNameResult.IsSp3FieldNeed || !correctSp3FieldNameResult.IsSp4FieldNeed ||
                        correctSp3FieldNameResult.FieldName.IsNullOrWhiteSpace())
                    {
                        list.Add(new FindedFieldBag()
                        {
                            ArchiveType = tableBag.ArchiveType,
                            TableFieldInfo = null,
                            skiped = true
                        });
                        continue;
                    }
                    // First rule chain, keyed on the equipment type code: it renames the corrected
                    // FieldName for some types and marks certain corrected names as skipped for
                    // others. At most one branch applies.
                    if (equip.EquipType.Code == EquipTypeCodeEnum.ElfProkat9)
                    {
                        if (correctSp3FieldNameResult.FieldName == "Ти")
                        {
                            correctSp3FieldNameResult.FieldName = "Тш";
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.ElfProkat10)
                    {
                        // Covers both numbered variants: a corrected name with suffix _Тв1 or _Тв2
                        // is renamed to the matching Тш name with the same suffix.
                        for (var i = 1; i <= 2; i++)
                        {
                            if (correctSp3FieldNameResult.FieldName == $"Ти_Тв{i}")
                            {
                                correctSp3FieldNameResult.FieldName = $"Тш_Тв{i}";
                            }
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.EvromexTcu01_1)
                    {
                        // Same pattern for four numbered variants ТВ1 to ТВ4, each renamed to the
                        // TнормРаб name with the same number.
                        for (var i = 1; i <= 4; i++)
                        {
                            if (correctSp3FieldNameResult.FieldName == $"Tраб_ТВ{i}")
                            {
                                correctSp3FieldNameResult.FieldName = $"TнормРаб_ТВ{i}";
                            }
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.Rus_Mt1)
                    {
                        // For this type, the corrected name tи is never looked up; the table is
                        // recorded as skipped.
                        if (correctSp3FieldNameResult.FieldName == "tи")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.Emis_Mt8821)
                    {
                        if (correctSp3FieldNameResult.FieldName == "Tраб")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    // Second rule chain, separate from the first, so it also runs after a rename
                    // above. Unlike the first chain it tests the raw split name, not the corrected
                    // FieldName, and marks listed names as skipped for the given types.
                    if (equip.EquipType.Code == EquipTypeCodeEnum.Elf26_12)
                    {
                        if (name == "V12" || name == "V23" || name == "M12" || name == "M23")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.DiamaRs485_1 || equip.EquipType.Code == EquipTypeCodeEnum.DiamaRs485_2 || equip.EquipType.Code == EquipTypeCodeEnum.DiamaRs485_3)
                    {
                        if (name == "Tпп")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.Energomera1_2)
                    {
                        if (name == "Vср")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.Elf112 || equip.EquipType.Code == EquipTypeCodeEnum.Elf118)
                    {
                        if (name == "Tоткт" || name == "Tоткг")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.Kabel22)
                    {
                        if (name == "M_c_п1" || name == "M_ч_п1" || name == "M_c_п2" || name == "M_ч_п2")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.Kabel19_1)
                    {
                        // All six numbered Mп names are skipped for this type.
                        if (name == "Mп1" || name == "Mп2" || name == "Mп3" || name == "Mп4" || name == "Mп5" || name == "Mп6")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    else if (equip.EquipType.Code == EquipTypeCodeEnum.Eltm)
                    {
                        if (name == "Mг_Тв1" || name == "Mг_Тв2")
                        {
                            list.Add(new FindedFieldBag()
                            {
                                ArchiveType = tableBag.ArchiveType,
                                TableFieldInfo = null,
                                skiped = true
                            });
                            continue;
                        }
                    }
                    // Exact name lookup comes first. When it fails, the first field whose name
                    // PollDataCommonHelper.EqualFieldNames considers equal to the corrected name
                    // is used. If both fail, no bag is added, and Compare can then report the
                    // field as not found.
                    if (tableBag.TableFields.TryGetValue(correctSp3FieldNameResult.FieldName, out tableFieldInfo))
                    {
                        list.Add(new FindedFieldBag()
                        {
                            ArchiveType = tableBag.ArchiveType,
                            TableFieldInfo = tableFieldInfo,
                            skiped = false
                        });
                    }
                    else if ((tableFieldInfo = tableBag.TableFields.Values.FirstOrDefault(c => PollDataCommonHelper.EqualFieldNames(c.Name, correctSp3FieldNameResult.FieldName))) != null)
                    {
                        list.Add(new FindedFieldBag()
                        {
                            ArchiveType = tableBag.ArchiveType,
                            TableFieldInfo = tableFieldInfo,
                            skiped = false
                        });
                    }
                }
            }
            // The list can be empty when every part failed in every table. Compare treats an empty
            // list like a list with no located fields.
            return list;
        }

        /// <summary>
        /// Reports, per common level, which equipment types have archive fields assigned to each
        /// dispatcher common field. Assignments come from a field's single CommonFieldId reference
        /// or from its link rows, depending on the field's flag.
        /// </summary>
        public static void FindAllArchiveCommonField()
        {
            var dataServer = "172.16.80.13";
            // Connection settings are fixed in code. AutoCreateOption.SchemaAlreadyExists means
            // the schema is not created or altered, so it must already match the mapped classes.
            using var provider = VspDataHelper.GetConnectionProvider(VspMSSqlConnectionProvider.VspGetConnectionString(dataServer, null, "sa", "<password>", "Galleza.Asoi.Source"), AutoCreateOption.SchemaAlreadyExists);
            var dictionary = new ReflectionDictionary();
            // Registers XPO classes from two assemblies into the dictionary before the data layer
            // is created from it. Queries for any class left unregistered would fail.
            VspDataHelper.CreateXPClasses(dictionary, typeof(XPObjectType).Assembly, typeof(DbVdVersion).Assembly);
            using var BaseDataLayer = VspSimpleDataLayer.Create(dictionary, provider);
            using var session = new Session(BaseDataLayer);
            using var sw = new StreamWriter($@"D:\$$$CompareResult\AllArchiveCommonFields.txt", false);
            // Maps equipment type Id to its row so names can be printed. Every EquipTypeId met
            // below must be present, or the indexer throws while writing.
            var equipTypes = session.Query<DbVdEquipType>().ToDictionary(it => it.Id);
            // Level, then common field, then the set of equipment type ids. Levels 0 to 5 are
            // created up front, so a field whose CommonLevelId lies outside that range makes the
            // indexer throw.
            var result = new Dictionary<int, Dictionary<VdCommonFieldEnum, HashSet<int>>>();
            for (var commonLevel = 0; commonLevel <= 5; commonLevel++)
            {
                result[commonLevel] = new Dictionary<VdCommonFieldEnum, HashSet<int>>();
            }
            DbVdArchiveFieldCommonField[] multiFields = null;
            // All link rows are loaded once and grouped by archive field id, so each field's extra
            // assignments become a dictionary lookup instead of a query.
            var multiCommonFieldsByArchiveFieldMap = session.Query<DbVdArchiveFieldCommonField>().ToArray().GroupBy(it => it.ArchiveFieldId).ToDictionary(it => it.Key, it => it.ToArray());
            foreach (var afield in session.Query<DbVdArchiveField>())
            {
                // A set, so an assignment that appears twice for one field counts once.
                var commonFieldTypes = new HashSet<VdCommonFieldEnum>();
                // A field with UseMultiCommonField cleared uses only its single CommonFieldId
                // reference; a null reference adds nothing.
                if (!afield.UseMultiCommonField && afield.CommonFieldId != null)
                {
                    commonFieldTypes.Add((VdCommonFieldEnum)afield.CommonFieldId.Id);
                }
                // With the flag set, only the link rows count and the single reference is ignored;
                // a flagged field without link rows adds nothing.
                if (afield.UseMultiCommonField && multiCommonFieldsByArchiveFieldMap.TryGetValue(afield.Id, out multiFields))
                {
                    commonFieldTypes.AddRange(multiFields.Select(it => (VdCommonFieldEnum)it.CommonFieldId));
                }
                foreach (var commonFieldType in commonFieldTypes)
                {
                    if (!result[afield.CommonLevelId].ContainsKey(commonFieldType))
                    {
                        result[afield.CommonLevelId][commonFieldType] = new HashSet<int>();
                    }
                    // Adding to the set removes repeats: two archive fields of the same equipment
                    // type at the same level and with the same common field add that type's id
                    // once.
                    result[afield.CommonLevelId][commonFieldType].Add(afield.EquipTypeId);
                }
            }
            foreach (var commonLevel in result)
            {
                // Levels with no assignments get no heading.
                if (commonLevel.Value.Count > 0)
                {
                    sw.WriteLine($"=============== Уровень - {commonLevel.Key} =================");
                    // Common fields are listed in order of their enum value.
                    foreach (var field in commonLevel.Value.OrderBy(it => it.Key))
                    {
                        // Each line shows the numeric id, the enum description and the equipment
                        // type names sorted alphabetically, combined by the Concat extension with
                        // a comma separator.
                        sw.WriteLine($"Id:{((int)field.Key)} - {field.Key.GetDescription()} =============================> {field.Value.Select(it => equipTypes[it].Name).OrderBy(it => it).ToList().Concat(", ")}");
                    }
                }
            }
        }

        /// <summary>
        /// Same report as FindAllArchiveCommonField, built from current parameters and their link
        /// rows instead of archive fields.
        /// </summary>
        public static void FindAllCurrentCommonField()
        {
            var dataServer = "172.16.80.13";
            using var provider = VspDataHelper.GetConnectionProvider(VspMSSqlConnectionProvider.VspGetConnectionString(dataServer, null, "sa", "<password>", "Galleza.Asoi.Source"), AutoCreateOption.SchemaAlreadyExists);
            var dictionary = new ReflectionDictionary();
            VspDataHelper.CreateXPClasses(dictionary, typeof(XPObjectType).Assembly, typeof(DbVdVersion).Assembly);
            using var BaseDataLayer = VspSimpleDataLayer.Create(dictionary, provider);
            using var session = new Session(BaseDataLayer);
            using var sw = new StreamWriter($@"D:\$$$CompareResult\AllCurrentCommonFields.txt", false);
            var equipTypes = session.Query<DbVdEquipType>().ToDictionary(it => it.Id);
            var result = new Dictionary<int, Dictionary<VdCommonFieldEnum, HashSet<int>>>();
            for (var commonLevel = 0; commonLevel <= 5; commonLevel++)
            {
                result[commonLevel] = new Dictionary<VdCommonFieldEnum, HashSet<int>>();
            }
            DbVdCurrentParameterCommonField[] multiFields = null;
            // Link rows are grouped by CurrentParameterId, loaded once as in the archive report.
            var multiCommonFieldsByParamMap = session.Query<DbVdCurrentParameterCommonField>().ToArray().GroupBy(it => it.CurrentParameterId).ToDictionary(it => it.Key, it => it.ToArray());
            foreach (var param in session.Query<DbVdCurrentParameter>())
            {
                var commonFieldTypes = new HashSet<VdCommonFieldEnum>();
                // Here CommonFieldId is a nullable number rather than a reference, so the single
                // assignment is read through HasValue and Value.
                if (!param.UseMultiCommonField)
                {
                    if (param.CommonFieldId.HasValue)
                    {
                        commonFieldTypes.Add((VdCommonFieldEnum)param.CommonFieldId.Value);
                    }
                }
                if (param.UseMultiCommonField && multiCommonFieldsByParamMap.TryGetValue(param.Id, out multiFields))
                {
                    commonFieldTypes.AddRange(multiFields.Select(it => (VdCommonFieldEnum)it.CommonFieldId));
                }
                foreach (var commonFieldType in commonFieldTypes)
                {
                    // Same level range rule as the archive report: only keys 0 to 5 exist in
                    // result.
                    if (!result[param.CommonLevelId].ContainsKey(commonFieldType))
                    {
                        result[param.CommonLevelId][commonFieldType] = new HashSet<int>();
                    }
                    result[param.CommonLevelId][commonFieldType].Add(param.EquipTypeId);
                }
            }
            foreach (var commonLevel in result)
            {
                if (commonLevel.Value.Count > 0)
                {
                    sw.WriteLine($"=============== Уровень - {commonLevel.Key} =================");
                    foreach (var field in commonLevel.Value.OrderBy(it => it.Key))
                    {
                        sw.WriteLine($"Id:{((int)field.Key)} - {field.Key.GetDescription()} =============================> {field.Value.Select(it => equipTypes[it].Name).OrderBy(it => it).ToList().Concat(", ")}");
                    }
                }
            }
        }

        /// <summary>
        /// For three fixed common fields, lists every archive field, current parameter, scheme and
        /// measure channel assigned to it. Each assignment is printed on its own line under a
        /// heading for the common field.
        /// </summary>
        public static void FindVdCommonFields()
        {
            var vdCommonFields = new[] { VdCommonFieldEnum.TimeWorkNormal, VdCommonFieldEnum.TimeNS, VdCommonFieldEnum.TimeNormal };
            var dataServer = "172.16.80.13";
            using var provider = VspDataHelper.GetConnectionProvider(VspMSSqlConnectionProvider.VspGetConnectionString(dataServer, null, "sa", "<password>", "Galleza.Asoi.Source"), AutoCreateOption.SchemaAlreadyExists);
            var dictionary = new ReflectionDictionary();
            VspDataHelper.CreateXPClasses(dictionary, typeof(XPObjectType).Assembly, typeof(DbVdVersion).Assembly);
            using var BaseDataLayer = VspSimpleDataLayer.Create(dictionary, provider);
            using var session = new Session(BaseDataLayer);
            using var sw = new StreamWriter($@"D:\$$$CompareResult\FindCommonField.txt", false);
            var equipTypes = session.Query<DbVdEquipType>().ToDictionary(it => it.Id);
            foreach (var vdCommonField in vdCommonFields)
            {
                sw.WriteLine($"=============== CommonField - {vdCommonField.GetDescription()}=================");
                // Ids of archive fields linked to this common field through link rows; only fields
                // flagged UseMultiCommonField are matched against this list.
                var ids = session.Query<DbVdArchiveFieldCommonField>().Where(it => it.CommonFieldId == (int)vdCommonField).Select(it => it.ArchiveFieldId).ToArray();
                // An archive field matches when it is not flagged and its single reference has
                // this id, or when it is flagged and appears among the linked ids.
                foreach (var dbField in session.Query<DbVdArchiveField>().Where(it => (!it.UseMultiCommonField && it.CommonFieldId.Id == (int)vdCommonField) || (it.UseMultiCommonField && ids.Contains(it.Id))).ToArray())
                {
                    sw.WriteLine($"Тип прибора - {equipTypes[dbField.EquipTypeId].Name}, Поле - {dbField.Name}");
                }
                // The ids array is reused for current parameters, matched the same way as archive
                // fields.
                ids = session.Query<DbVdCurrentParameterCommonField>().Where(it => it.CommonFieldId == (int)vdCommonField).Select(it => it.CurrentParameterId).ToArray();
                foreach (var dbField in session.Query<DbVdCurrentParameter>().Where(it => (!it.UseMultiCommonField && it.CommonFieldId == (int)vdCommonField) || (it.UseMultiCommonField && ids.Contains(it.Id))).ToArray())
                {
                    // A current parameter line also shows its SPParamId before its name.
                    sw.WriteLine($"Тип прибора - {equipTypes[dbField.EquipTypeId].Name}, Текущий параметр - {dbField.SPParamId}:{dbField.Name}");
                }
                // Schemes and measure channels have only link rows, so they are listed directly
                // from them without a flag check.
                foreach (var dbField in session.Query<DbVdSchemeCommonField>().Where(it => it.CommonFieldId == (int)vdCommonField))
                {
                    sw.WriteLine($"Схема - {dbField.SchemeId.Name}");
                }
                foreach (var dbField in session.Query<DbVdMeasureChannelCommonField>().Where(it => it.CommonFieldId == (int)vdCommonField))
                {
                    // The channel id is printed as its VdMeasureChannelEnum name.
                    sw.WriteLine($"Канал - {(VdMeasureChannelEnum)dbField.MeasureChannelId}");
                }
            }
        }

        /// <summary>
        /// Runs two comparisons. First, per dispatcher equipment type, it checks that each archive
        /// field and current parameter with common fields maps to an SP4 measure parameter carrying
        /// the same assignments. Second, per scheme, it checks that each channel and scheme-level
        /// common field has a matching SP4 scheme parameter. Only mismatches and problems are
        /// written; a fully matching item produces no line.
        /// </summary>
        public static void Compare()
        {
            var dataServer = "127.0.0.1";
            // Reads a different database from the Find methods, again with the schema assumed to
            // exist.
            using var provider = VspDataHelper.GetConnectionProvider(VspMSSqlConnectionProvider.VspGetConnectionString(dataServer, null, "sa", "<password>", "GallezaDispatcher"), AutoCreateOption.SchemaAlreadyExists);
            var dictionary = new ReflectionDictionary();
            VspDataHelper.CreateXPClasses(dictionary, typeof(XPObjectType).Assembly, typeof(DbVdVersion).Assembly);
            using var BaseDataLayer = VspSimpleDataLayer.Create(dictionary, provider);
            using var session = new Session(BaseDataLayer);
            // Archive fields, current parameters and their link rows are all loaded into memory
            // once and grouped, so the per-type loops below only do lookups.
            var vdAFieldsMap = session.Query<DbVdArchiveField>().ToArray().GroupBy(it => it.EquipTypeId).ToDictionary(it => it.Key, it => it.ToArray());
            var vdAFiledCommonFieldMap = session.Query<DbVdArchiveFieldCommonField>().ToArray().GroupBy(it => it.ArchiveFieldId).ToDictionary(it => it.Key, it => it.ToArray());
            // Current parameters whose EquipTypeId is 0 are left out and never compared.
            var vdCParamsMap = session.Query<DbVdCurrentParameter>().Where(it => it.EquipTypeId != 0).ToArray().GroupBy(it => it.EquipTypeId).ToDictionary(it => it.Key, it => it.ToArray());
            var vdCParamCommonFieldMap = session.Query<DbVdCurrentParameterCommonField>().ToArray().GroupBy(it => it.CurrentParameterId).ToDictionary(it => it.Key, it => it.ToArray());
            // This SP4 unit of work serves only the equipment type comparison and is disposed
            // before the scheme part opens its own.
            using (var sp4Session = VspClient.Default.CreateUnitOfWork())
            {
                using (var writer = new StreamWriter($@"D:\$$$CompareResult\EquipTypeDefinesCompareResult.txt", false))
                {
                    foreach (var dbEquipType in session.Query<DbVdEquipType>())
                    {
                        // Some dispatcher type codes are replaced by other codes before the SP4
                        // lookup. Codes 37 and 38 both become 36, codes 39 and 40 both become 32,
                        // and any code not listed is used unchanged.
                        var vdEquipCode = (int)dbEquipType.IDSPEquipType;
                        if (vdEquipCode == 48)
                        {
                            vdEquipCode = 113;
                        }
                        else if (vdEquipCode == 56)
                        {
                            vdEquipCode = 79;
                        }
                        else if (vdEquipCode == 54)
                        {
                            vdEquipCode = 148;
                        }
                        else if (vdEquipCode == 33)
                        {
                            vdEquipCode = 35;
                        }
                        else if (vdEquipCode == 37 || vdEquipCode == 38)
                        {
                            vdEquipCode = 36;
                        }
                        else if (vdEquipCode == 40 || vdEquipCode == 39)
                        {
                            vdEquipCode = 32;
                        }
                        var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)vdEquipCode);
                        // A code with no SP4 equipment type gets one line naming the original
                        // dispatcher code, and the type is not compared further.
                        if (equipTypeInfo == null)
                        {
                            writer.WriteLine($"Тип прибора Id - {dbEquipType.IDSPEquipType} не найден");
                            continue;
                        }
                        // The heading shows the SP4 type name and its usage state.
                        writer.WriteLine(string.Format("=============== Тип прибора СП4: {0} - {1} ==============================", equipTypeInfo.Name, equipTypeInfo.State.ToString(), dbEquipType.Name));
                        // Types whose state is Skipped are reported as skipped and not compared.
                        if (equipTypeInfo.State == UsageStateEnum.Skipped)
                        {
                            writer.WriteLine($"Пропущен", equipTypeInfo.Name);
                            continue;
                        }
                        // Built once per equipment type and shared by every archive field lookup
                        // of that type.
                        var tableBags = GetTableBags(equipTypeInfo);
                        if (vdAFieldsMap.TryGetValue(dbEquipType.Id, out var dbFields))
                        {
                            foreach (var dbField in dbFields)
                            {
                                // Only fields with a common level are compared; those whose
                                // CommonLevelId is null or default are ignored.
                                if (!dbField.CommonLevelId.IsNullOrDefaultValue())
                                {
                                    var commonFieldTypes = new HashSet<VdCommonFieldEnum>();
                                    // Assignments are gathered the same way as in
                                    // FindAllArchiveCommonField: the single reference when not
                                    // flagged, link rows when flagged.
                                    if (!dbField.UseMultiCommonField && dbField.CommonFieldId != null)
                                    {
                                        commonFieldTypes.Add((VdCommonFieldEnum)dbField.CommonFieldId.Id);
                                    }
                                    if (dbField.UseMultiCommonField && vdAFiledCommonFieldMap.TryGetValue(dbField.Id, out var commonFields))
                                    {
                                        foreach (var commonField in commonFields)
                                        {
                                            commonFieldTypes.Add((VdCommonFieldEnum)commonField.CommonFieldId);
                                        }
                                    }
                                    // DateTime and SerialNumber are always dropped, as is anything
                                    // in ExternalConnectionGallezaDispatcher.SkipedVdCommonFields.
                                    // A field left with no assignments is not compared and
                                    // produces no line.
                                    commonFieldTypes = commonFieldTypes.Where(it => it switch
                                    {
                                        VdCommonFieldEnum.DateTime => false,
                                        VdCommonFieldEnum.SerialNumber => false,
                                        _ => !ExternalConnectionGallezaDispatcher.SkipedVdCommonFields.Contains(it),
                                    }).ToHashSet();
                                    if (commonFieldTypes.Count > 0)
                                    {
                                        // Looks up the system SP4 equipment type with the same
                                        // code. First throws when none exists, which ends the
                                        // whole run.
                                        var findedFields = FindField(dbField.Name, sp4Session.Query<DbEquipType>().First(c => c.IsSystem && c.Code == (int)equipTypeInfo.Code), tableBags);
                                        MeasureParam measureParam = null;
                                        // When at least one table yields a field, their measure
                                        // parameters decide the outcome. Otherwise the field is
                                        // reported as skipped if any table marked it so, and as
                                        // not found if none did.
                                        if (findedFields.Any(it => it.TableFieldInfo != null))
                                        {
                                            // Collects the non-null measure parameters of all
                                            // located fields, with repeats removed. The same
                                            // parameter found in the hour, day and month tables
                                            // counts once.
                                            var measureParams = findedFields.Where(it => it.TableFieldInfo != null).Select(it => it.TableFieldInfo.MeasureParam).Where(it => it != null).Distinct().ToArray();
                                            // No parameter, or more than one distinct parameter,
                                            // is reported and the field is not compared further;
                                            // exactly one becomes the parameter to compare
                                            // against.
                                            if (measureParams.Length == 0)
                                            {
                                                writer.WriteLine($"Поле - {dbField.Name}. Не назначен измеряемый параметр. ====> Назначения диспетчер: {commonFieldTypes.Select(it => it.GetDescription()).ToList().Concat("; ")}");
                                                continue;
                                            }
                                            else if (measureParams.Length > 1)
                                            {
                                                writer.WriteLine($"Поле - {dbField.Name}. Назначено несколько измеряемых параметров.");
                                                continue;
                                            }
                                            else
                                            {
                                                measureParam = measureParams[0];
                                            }
                                        }
                                        else
                                        {
                                            if (findedFields.Any(it => it.skiped))
                                            {
                                                writer.WriteLine($"Поле - {dbField.Name}. Пропущено.");
                                                continue;
                                            }
                                            writer.WriteLine($"Поле - {dbField.Name}. Не найдено.");
                                            continue;
                                        }
                                        // Collects the dispatcher assignments the SP4 measure
                                        // parameter lacks.
                                        var commonFieldTypesDispatcher = new List<VdCommonFieldEnum>();
                                        foreach (var commonFieldType in commonFieldTypes)
                                        {
                                            // The dispatcher enum value is reused as a
                                            // CommonParamEnum by number; СhangeCommonParam may
                                            // replace it for this equipment type and for whether
                                            // the parameter has a measure channel.
                                            var spCommonFieldType = (CommonParamEnum)commonFieldType;
                                            ExternalConnectionGallezaDispatcher.СhangeCommonParam(commonFieldType, null, equipTypeInfo.Code, measureParam.MeasureChannel != null, null, ref spCommonFieldType);
                                            // A parameter whose CommonParams is null counts as
                                            // lacking every assignment.
                                            if (measureParam.CommonParams == null || !measureParam.CommonParams.Any(it => it == spCommonFieldType))
                                            {
                                                commonFieldTypesDispatcher.Add(commonFieldType);
                                            }
                                        }
                                        // One line per field lists the missing assignments, all
                                        // dispatcher assignments and the SP4 assignments, or a
                                        // no-assignment text when CommonParams is null.
                                        if (commonFieldTypesDispatcher.Count > 0)
                                        {
                                            writer.WriteLine($"Поле - {dbField.Name}. У измеряемого параметра не заданы назначения: '{commonFieldTypesDispatcher.Select(it => it.GetDescription()).ToList().Concat("; ")}' ====> Назначения диспетчер: {commonFieldTypes.Select(it => it.GetDescription()).ToList().Concat("; ")} ++++> Назначения СП4: {(measureParam.CommonParams != null ? measureParam.CommonParams.Select(it => it.GetDescription()).ToList().Concat("; ") : "Нет назначения")}");
                                        }
                                    }
                                }
                            }
                        }
                        if (vdCParamsMap.TryGetValue(dbEquipType.Id, out var dbParams))
                        {
                            foreach (var dbParam in dbParams)
                            {
                                // Current parameters follow the same level, assignment and
                                // filtering rules as archive fields above.
                                if (!dbParam.CommonLevelId.IsNullOrDefaultValue())
                                {
                                    var commonFieldTypes = new HashSet<VdCommonFieldEnum>();
                                    if (!dbParam.UseMultiCommonField)
                                    {
                                        if (dbParam.CommonFieldId.HasValue)
                                        {
                                            commonFieldTypes.Add((VdCommonFieldEnum)dbParam.CommonFieldId.Value);
                                        }
                                    }
                                    if (dbParam.UseMultiCommonField && vdCParamCommonFieldMap.TryGetValue(dbParam.Id, out var commonFields))
                                    {
                                        foreach (var commonField in commonFields)
                                        {
                                            commonFieldTypes.Add((VdCommonFieldEnum)commonField.CommonFieldId);
                                        }
                                    }
                                    commonFieldTypes = commonFieldTypes.Where(it => it switch
                                    {
                                        VdCommonFieldEnum.DateTime => false,
                                        VdCommonFieldEnum.SerialNumber => false,
                                        _ => !ExternalConnectionGallezaDispatcher.SkipedVdCommonFields.Contains(it),
                                    }).ToHashSet();
                                    if (commonFieldTypes.Count > 0)
                                    {
                                        // Current parameters are matched by parameter id, not by
                                        // name, so FindField is not used here.
                                        var equipTypeParamId = dbParam.SPParamId;
                                        // Ids in ExternalHelper.SkipedEquipTypParamIds are
                                        // reported as skipped before any remapping.
                                        if (ExternalHelper.SkipedEquipTypParamIds.Contains(equipTypeParamId))
                                        {
                                            writer.WriteLine($"Текущий параметр - 'Id:{dbParam.SPParamId} - {dbParam.Name}' пропущен");
                                            continue;
                                        }
                                        // The id may be rewritten in place before matching; the
                                        // messages below still print the original SPParamId.
                                        ExternalHelper.СhangeEquipTypeParamId(ref equipTypeParamId);
                                        // The first measure parameter of the SP4 type with the
                                        // same EquipTypeParamId is used; none found is reported
                                        // with the dispatcher assignments.
                                        var measureParam = equipTypeInfo.GetMeasureParams().FirstOrDefault(it => it.EquipTypeParamId == equipTypeParamId);
                                        if (measureParam == null)
                                        {
                                            writer.WriteLine($"Текущий параметр - 'Id:{dbParam.SPParamId} - {dbParam.Name}'. ===> Не назначен измеряемый параметр. ====> Назначения диспетчер: {commonFieldTypes.Select(it => it.GetDescription()).ToList().Concat("; ")}");
                                        }
                                        else
                                        {
                                            // From here the check matches the archive field check:
                                            // cast by number, adjust through СhangeCommonParam,
                                            // and report any assignment the parameter lacks.
                                            var commonFieldTypesDispatcher = new List<VdCommonFieldEnum>();
                                            foreach (var commonFieldType in commonFieldTypes)
                                            {
                                                var spCommonFieldType = (CommonParamEnum)commonFieldType;
                                                ExternalConnectionGallezaDispatcher.СhangeCommonParam(commonFieldType, null, equipTypeInfo.Code, measureParam.MeasureChannel != null, null, ref spCommonFieldType);
                                                if (measureParam.CommonParams == null || !measureParam.CommonParams.Any(it => it == spCommonFieldType))
                                                {
                                                    commonFieldTypesDispatcher.Add(commonFieldType);
                                                }
                                            }
                                            if (commonFieldTypesDispatcher.Count > 0)
                                            {
                                                writer.WriteLine($"Текущий параметр - 'Id:{dbParam.SPParamId} - {dbParam.Name}'. ===> У измеряемого параметра не заданы назначения: '{commonFieldTypesDispatcher.Select(it => it.GetDescription()).ToList().Concat("; ")}' ====> Назначения диспетчер: {commonFieldTypes.Select(it => it.GetDescription()).ToList().Concat("; ")} ++++> Назначения СП4: {(measureParam.CommonParams != null ? measureParam.CommonParams.Select(it => it.GetDescription()).ToList().Concat("; ") : "Нет назначения")}");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A blank line separates the equipment types in the report.
                        writer.WriteLine();
                    }
                }
            }
            // Second SP4 unit of work, used only to load scheme descriptions.
            using (var sp4Session = VspClient.Default.CreateUnitOfWork())
            {
                using (var writer = new StreamWriter($@"D:\$$$CompareResult\SchemeDefinesCompareResult.txt", false))
                {
                    // Channel rows are grouped by scheme, while channel common-field rows are
                    // grouped by MeasureChannelId. The channel assignments therefore depend on the
                    // channel kind, not on the scheme.
                    var vdSchemeChannelsMap = session.Query<DbVdSchemeMeasureChannel>().ToArray().GroupBy(it => it.SchemeId).ToDictionary(it => it.Key, it => it.ToArray());
                    var vdSchemeCommonFieldMap = session.Query<DbVdSchemeCommonField>().ToArray().GroupBy(it => it.SchemeId).ToDictionary(it => it.Key, it => it.ToArray());
                    var vdSchemeChannelCommonFieldMap = session.Query<DbVdMeasureChannelCommonField>().ToArray().GroupBy(it => it.MeasureChannelId).ToDictionary(it => it.Key, it => it.ToArray());
                    // Schemes with UID 0 are not compared.
                    foreach (var vdScheme in session.Query<DbVdScheme>().Where(it => it.UID != 0))
                    {
                        writer.WriteLine($"=============== Схема: UID {vdScheme.UID}, {vdScheme.Name}");
                        // The UID is used directly as a SchemeTypeEnum value.
                        var vdSchemeEnum = (SchemeTypeEnum)vdScheme.UID;
                        // Five scheme types are always reported as skipped.
                        if (vdSchemeEnum == SchemeTypeEnum.Temp || vdSchemeEnum == SchemeTypeEnum.Traffic_count_car_hour || vdSchemeEnum == SchemeTypeEnum.Traffic_count_car_day || vdSchemeEnum == SchemeTypeEnum.OperativeControl || vdSchemeEnum == SchemeTypeEnum.Test)
                        {
                            writer.WriteLine("Пропущена");
                            continue;
                        }
                        // Each failure below, whether no Guid, no stored scheme record, or a
                        // description that cannot be loaded, gets one line and ends the work on
                        // that scheme.
                        var schemeGuid = SchemeHelper.GetGuid(vdSchemeEnum);
                        if (!schemeGuid.HasValue)
                        {
                            writer.WriteLine("Не удалось найти Guid схемы");
                            continue;
                        }
                        var schemeInsnance = SchemeHelper.GetScheme(sp4Session, schemeGuid.Value);
                        if (schemeInsnance == null)
                        {
                            writer.WriteLine("Не удалось загрузить описание схемы из базы");
                            continue;
                        }
                        // The scheme description is read from the file stored with the scheme
                        // record.
                        var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(schemeInsnance));
                        if (schemeInfo == null)
                        {
                            writer.WriteLine("Не удалось загрузить описание схемы из базы");
                            continue;
                        }

                        // The map is keyed by the scheme object itself, matching the SchemeId
                        // grouping above.
                        if (vdSchemeChannelsMap.TryGetValue(vdScheme, out var dbChannels))
                        {
                            foreach (var dbChannel in dbChannels)
                            {
                                // The dispatcher channel kind and number are converted to the SP4
                                // channel key, which must appear among the scheme's channels.
                                var sp4Channel = ExternalConnectionGallezaDispatcher.ConvertSchemeChannelFromVdToSp4((VdMeasureChannelEnum)dbChannel.MeasureChannelId, dbChannel.MeasureChannelNumber);
                                var schemeChannelInfo = schemeInfo.Channels.FirstOrDefault(it => it.Key == sp4Channel);
                                if (schemeChannelInfo == null)
                                {
                                    writer.WriteLine($"Канал - '{(VdMeasureChannelEnum)dbChannel.MeasureChannelId} {dbChannel.MeasureChannelNumber}'. Не удалось найти.");
                                    continue;
                                }
                                if (vdSchemeChannelCommonFieldMap.TryGetValue(dbChannel.MeasureChannelId, out var dbFields))
                                {
                                    foreach (var dbField in dbFields)
                                    {
                                        // Skipped common fields are ignored here as in the
                                        // equipment part; DateTime and SerialNumber are not
                                        // filtered separately.
                                        if (ExternalConnectionGallezaDispatcher.SkipedVdCommonFields.Contains((VdCommonFieldEnum)dbField.CommonFieldId))
                                        {
                                            continue;
                                        }
                                        var sp4CommonType = (CommonParamEnum)dbField.CommonFieldId;
                                        // The true flag asks for the conversion used for channel
                                        // parameters, with the loaded scheme passed in.
                                        ExternalConnectionGallezaDispatcher.СhangeCommonParam((VdCommonFieldEnum)dbField.CommonFieldId, schemeInfo, null, true, null, ref sp4CommonType);
                                        // Reports a common field whose converted value is not a
                                        // key of the channel's SchemeParams.
                                        if (!schemeChannelInfo.SchemeParams.ContainsKey(sp4CommonType))
                                        {
                                            writer.WriteLine($"Канал - '{(VdMeasureChannelEnum)dbChannel.MeasureChannelId} {dbChannel.MeasureChannelNumber}'. Не удалось найти параметр - '{sp4CommonType.GetDescription()}'");
                                        }
                                    }
                                }
                            }
                        }

                        // Scheme-level common fields are checked against the scheme's own
                        // SchemeParams instead of a channel's.
                        if (vdSchemeCommonFieldMap.TryGetValue(vdScheme, out var dbSchemeFields))
                        {
                            foreach (var dbField in dbSchemeFields)
                            {
                                if (ExternalConnectionGallezaDispatcher.SkipedVdCommonFields.Contains((VdCommonFieldEnum)dbField.CommonFieldId))
                                {
                                    continue;
                                }
                                var sp4CommonType = (CommonParamEnum)dbField.CommonFieldId;
                                // The false flag selects the conversion used for scheme-level
                                // parameters.
                                ExternalConnectionGallezaDispatcher.СhangeCommonParam((VdCommonFieldEnum)dbField.CommonFieldId, schemeInfo, null, false, null, ref sp4CommonType);
                                if (!schemeInfo.SchemeParams.ContainsKey(sp4CommonType))
                                {
                                    writer.WriteLine($"Система. Не удалось найти параметр - '{sp4CommonType.GetDescription()}'");
                                }
                            }
                        }

                        // A blank line separates the schemes in the report.
                        writer.WriteLine();
                    }
                }
            }
        }
    }
}
