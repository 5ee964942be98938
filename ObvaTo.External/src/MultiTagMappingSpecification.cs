/*
 * Describes and validates a mapping that fills one target tag from a combination of several key
 * tags. The values come from inline "data" items, from columns of a named Excel sheet, or from
 * both. Validate checks the tags first. When a sheet is named, it then checks the column layout
 * and fills in default column indexes if none are given. Finally it requires "data" or "sheet".
 * Because Validate writes KeyColumnIndexes and ValueColumnIndex, code that relies on those
 * defaults needs it to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaTo.Data.Validation;

namespace ObvaTo.External
{
    public class MultiTagMappingSpecification : ISimpleValidator
    {
        [JsonProperty("keys")]
        public string[] KeyTags { get; set; } = null;

        [JsonProperty("target")]
        public string TargetTag { get; set; } = null;

        [JsonProperty("enabled")]
        public bool Enabled { get; set; } = false;

        [JsonProperty("data")]
        public List<MultiTagMappingDataItem> MappingData { get; set; } = null;

        [JsonProperty("sheet")]
        public string SheetName { get; set; } = null;

        [JsonProperty("key_column_indexes")]
        public int[] KeyColumnIndexes { get; set; } = null;

        [JsonProperty("value_column_index")]
        public int? ValueColumnIndex { get; set; } = null;

        [JsonProperty("key_column_names")]
        public string[] KeyColumnNames { get; set; } = null;

        [JsonProperty("value_column_name")]
        public string ValueColumnName { get; set; } = null;

        [JsonProperty("default")]
        public string DefaultValue { get; set; } = null;

        /// <summary>
        /// An empty string counts as no sheet, and then no column property is checked.
        /// </summary>
        public bool IsSheetNameSet => !String.IsNullOrEmpty(SheetName);

        /// <summary>
        /// A disabled mapping passes without any check, even with no tags or data. Checks stop at
        /// the first failure, so error holds a single message.
        /// </summary>
        public bool Validate(out string error)
        {
            error = string.Empty;

            if (!Enabled)
            {
                return true;
            }

            // Начало проверки свойств

            if (KeyTags == null ||
                KeyTags.Length == 0 ||
                KeyTags.Any(k => String.IsNullOrWhiteSpace(k)))
            {
                error = "Свойство \"keys\" не может быть null, пустым массивом, или содержать эелементы, равные null или пустой строке";
                return false;
            }

            if (TargetTag == null || String.IsNullOrWhiteSpace(TargetTag))
            {
                error = "Свойство \"target\" не может быть null или пустой строкой";
                return false;
            }

            // The comparison is exact and case-sensitive, so a target that differs from a key only
            // in letter case passes.
            if (TargetTag != null && KeyTags != null && KeyTags.Any(k => k == TargetTag))
            {
                error = "Свойство \"target\" не может совпадать с одним из элементов массива \"keys\"";
                return false;
            }

            // Конец проверок обязательных свойств

            // Начало проверки определения источника значений по колонкам Excel-файла

            if (IsSheetNameSet)
            {
                // An empty array counts as not given, so key columns are present only when one of
                // the two arrays has elements.
                bool hasKeyColumns = (KeyColumnIndexes != null && KeyColumnIndexes.Length > 0) ||
                                     (KeyColumnNames != null && KeyColumnNames.Length > 0);

                bool hasValueColumn = ValueColumnIndex != null || ValueColumnName != null;

                // With no key columns, the keys default to the first columns in order. Three keys
                // give KeyColumnIndexes [1, 2, 3], and this happens even when a value column is
                // given.
                if (!hasKeyColumns)
                {
                    // Задано свойство только "sheet", устанавливаем defaults для остальных
                    KeyColumnIndexes = Enumerable.Range(1, KeyTags.Length).ToArray();
                }
                else
                {
                    // Пристствует одно из свойств key_column_indexes / key_column_names
                    if (KeyColumnIndexes != null && KeyColumnIndexes.Length == 0 &&
                        KeyColumnNames != null && KeyColumnNames.Length == 0)
                    {
                        // Оба свойства заданы, но равны пустым массивам
                        error = "Требуется задать непустое значение для одного из свойств \"key_column_indexes\" или \"key_column_names\"";
                        return false;
                    }

                    // Indexes take precedence over names: when key_column_indexes is non-null,
                    // every name check below is skipped. An empty index array is therefore
                    // rejected even if names are given.
                    if (KeyColumnIndexes != null && KeyColumnIndexes.Length == 0)
                    {
                        error = "Количество элементов массива \"key_column_indexes\" должно быть больше 0";
                        return false;
                    }

                    // Indexes are 1-based, must be distinct, and must give one per key tag. For
                    // example, keys [A, B] with indexes [2, 2] fail the distinct check.
                    if (KeyColumnIndexes != null && KeyColumnIndexes.Any(i => i <= 0))
                    {
                        error = "Все элементы массива \"key_column_indexes\" должны быть больше 0";
                        return false;
                    }

                    if (KeyColumnIndexes != null && KeyColumnIndexes.Length != KeyColumnIndexes.Distinct().Count())
                    {
                        error = "Все элементы массива \"key_column_indexes\" должны быть различны";
                        return false;
                    }

                    if (KeyColumnIndexes != null && KeyColumnIndexes.Length != KeyTags.Length)
                    {
                        error = "Кол-во элементов массива \"key_column_indexes\" должно совпадать с числом элементов массива \"keys\"";
                        return false;
                    }

                    if (KeyColumnIndexes == null && KeyColumnNames != null && KeyColumnNames.Length == 0)
                    {
                        error = "Количество элементов массива \"key_column_names\" должно быть больше 0";
                        return false;
                    }

                    // Names are used only when no indexes are given. They must be non-blank,
                    // distinct (compared case-sensitively) and one per key tag.
                    if (KeyColumnIndexes == null && KeyColumnNames != null)
                    {
                        if (KeyColumnNames.Any(n => String.IsNullOrWhiteSpace(n)))
                        {
                            error = "Все элементы массива \"key_column_names\" должны быть непустыми строками";
                            return false;
                        }
                    }

                    if (KeyColumnIndexes == null && KeyColumnNames != null && KeyColumnNames.Length != KeyColumnNames.Distinct().Count())
                    {
                        error = "Все элементы массива \"key_column_names\" должны быть различны";
                        return false;
                    }

                    if (KeyColumnIndexes == null && KeyColumnNames != null && KeyColumnNames.Length != KeyTags.Length)
                    {
                        error = "Кол-во элементов массива \"key_column_names\" должно совпадать с числом элементов массива \"keys\"";
                        return false;
                    }
                }

                // Если не задана колонка со значениями

                if (!hasValueColumn)
                {
                    // The value column defaults only when no key column was given either. It then
                    // becomes the column right after the keys, so three keys give value column 4.
                    // Key columns given without a value column are rejected.
                    if (!hasKeyColumns)
                    {
                        // Задано свойство только "sheet", устанавливаем defaults для остальных
                        ValueColumnIndex = KeyTags.Length + 1;
                    }
                    else
                    {
                        error = "Требуется задать свойство \"value_column_index\" или \"value_column_name\"";
                        return false;
                    }
                }
                else
                {
                    // Задана хотя бы одна колонка со значениями
                    if (ValueColumnIndex != null)
                    {
                        if (ValueColumnIndex.Value <= 0)
                        {
                            error = "Значение свойства \"value_column_index\" должно быть больше 0";
                            return false;
                        }
                    }

                    // A value_column_name of "" counts as given for hasValueColumn, but it is
                    // rejected here when there is no index.
                    if (ValueColumnIndex == null && String.IsNullOrEmpty(ValueColumnName))
                    {
                        error = "Требуется задать значение для одного из свойств \"value_column_index\" или \"value_column_name\"";
                        return false;
                    }
                }

                // Also catches overlap with defaulted keys. Keys [A, B] with only
                // value_column_index 2 get key indexes [1, 2], and 2 then collides.
                if (KeyColumnIndexes != null)
                {
                    if (ValueColumnIndex != null &&
                        KeyColumnIndexes.Any(v => v == ValueColumnIndex.Value))
                    {
                        error = "Значения элементов массива \"key_column_indexes\" и свойства \"value_column_index\" не должны совпадать";
                        return false;
                    }
                }

                // Names are compared only when the key and value columns are both given by name. A
                // mix of indexes and names is not cross-checked.
                if (KeyColumnIndexes == null)
                {
                    if (ValueColumnIndex == null &&
                        KeyColumnNames != null &&
                        ValueColumnName != null && KeyColumnNames.Any(k => k == ValueColumnName))
                    {
                        error = "Значения эементов массива \"key_column_names\" и свойства \"value_column_name\" не должны совпадать";
                        return false;
                    }
                }
            }

            // Конец проверок определения источника значений по колонкам Excel-файла

            if (this.MappingData == null && !IsSheetNameSet)
            {
                // Inline data, a sheet, or both are accepted; when a sheet is named, "data" may be
                // null.
                error = "Должно быть задано хотя бы одно из свойств \"data\" или \"sheet\"";
                return false;
            }

            return true;
        }
    }
}
