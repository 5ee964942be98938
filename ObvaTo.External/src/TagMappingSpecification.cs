/*
 * Describes and validates a mapping that fills a target tag from a single key tag. The values come
 * from an inline "data" dictionary, from two columns of a named Excel sheet, or from both.
 * Validate checks the tags. When a sheet is named, it then checks the key and value columns and
 * assigns default indexes when neither is given. Finally it requires "data" or "sheet". Defaults
 * are written into KeyColumnIndex and ValueColumnIndex, so those properties show the full layout
 * only after Validate has run.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ObvaTo.Data.Validation;

namespace ObvaTo.External
{
    public class TagMappingSpecification : ISimpleValidator
    {
        [JsonProperty("key")]
        public string KeyTag { get; set; } = null;

        [JsonProperty("target")]
        public string TargetTag { get; set; } = null;

        [JsonProperty("enabled")]
        public bool Enabled { get; set; } = false;

        [JsonProperty("data")]
        public Dictionary<string, object> MappingData { get; set; } = null;

        [JsonProperty("sheet")]
        public string SheetName { get; set; } = null;

        /// <summary>
        /// These match the indexes Validate assigns when only "sheet" is given: the key in column 1
        /// and the value in column 2.
        /// </summary>
        public const int DefaultSheetKeyColumnIndex = 1;
        public const int DefaultSheetValueColumnIndex = 2;

        [JsonProperty("key_column_index")]
        public int? KeyColumnIndex { get; set; } = null;

        [JsonProperty("value_column_index")]
        public int? ValueColumnIndex { get; set; } = null;

        [JsonProperty("key_column_name")]
        public string KeyColumnName { get; set; } = null;

        [JsonProperty("value_column_name")]
        public string ValueColumnName { get; set; } = null;

        [JsonProperty("default")]
        public string DefaultValue { get; set; } = null;

        /// <summary>
        /// An empty sheet name counts as absent, and then no column property is checked.
        /// </summary>
        public bool IsSheetNameSet => !String.IsNullOrEmpty(SheetName);

        public bool Validate(out string error)
        {
            error = string.Empty;

            // A disabled mapping passes without any check. Otherwise checks stop at the first
            // failure.
            if (!Enabled)
            {
                return true;
            }

            // Начало проверки свойств

            if (KeyTag == null || String.IsNullOrWhiteSpace(KeyTag))
            {
                error = "Свойство \"key\" не может быть null или пустой строкой";
                return false;
            }

            if (TargetTag == null || String.IsNullOrWhiteSpace(TargetTag))
            {
                error = "Свойство \"target\" не может быть null или пустой строкой";
                return false;
            }

            // The tag comparison is exact and case-sensitive.
            if (TargetTag != null && KeyTag != null && KeyTag == TargetTag)
            {
                error = "Свойство \"target\" не может совпадать со свойством \"key\"";
                return false;
            }

            // Конец проверок обязательных свойств

            // Начало проверки определения источника значений по колонкам Excel-файла

            if (IsSheetNameSet)
            {
                // A column counts as given when either its index or its name is non-null, even if
                // the name is an empty string. That case is rejected below when no index is set.
                bool hasKeyColumn = KeyColumnIndex != null || KeyColumnName != null;
                bool hasValueColumn = ValueColumnIndex != null || ValueColumnName != null;

                // With no key column, the key defaults to column 1 even if a value column is
                // given. For example, value_column_index 1 alone then collides with the defaulted
                // key and fails below.
                if (!hasKeyColumn)
                {
                    // Задано свойство только "sheet", устанавливаем defaults для остальных
                    KeyColumnIndex = 1;
                }
                else
                {
                    // Задана хотя бы одна колонка и ключами
                    if (KeyColumnIndex != null)
                    {
                        // When both an index and a name are given, only the index is checked; the
                        // name is not looked at.
                        if (KeyColumnIndex.Value <= 0)
                        {
                            error = "Значение свойства \"key_column_index\" должно быть больше 0";
                            return false;
                        }
                    }

                    if (KeyColumnIndex == null && String.IsNullOrEmpty(KeyColumnName))
                    {
                        error = "Требуется задать значение для одного из свойств \"key_column_index\" или \"key_column_name\"";
                        return false;
                    }
                }

                // Если не задана колонка со значениями
                if (!hasValueColumn)
                {
                    // The value column defaults to 2 only when no key column was given either. A
                    // key column with no value column is an error.
                    if (!hasKeyColumn)
                    {
                        // Задано свойство только "sheet", устанавливаем defaults для остальных
                        ValueColumnIndex = 2;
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

                    if (ValueColumnIndex == null && String.IsNullOrEmpty(ValueColumnName))
                    {
                        error = "Требуется задать значение для одного из свойств \"value_column_index\" или \"value_column_name\"";
                        return false;
                    }
                }

                // Indexes are compared only when both are set. A key given by index and a value
                // given by name are not cross-checked.
                if (KeyColumnIndex != null)
                {
                    if (ValueColumnIndex != null &&
                        (KeyColumnIndex.Value == ValueColumnIndex.Value))
                    {
                        error = "Значения свойств \"key_column_index\" и \"value_column_index\" не должны совпадать";
                        return false;
                    }
                }

                // Names are compared only when both columns are given by name alone, and the
                // comparison is case-sensitive.
                if (KeyColumnIndex == null)
                {
                    if (ValueColumnIndex == null &&
                        KeyColumnName != null &&
                        ValueColumnName != null && KeyColumnName == ValueColumnName)
                    {
                        error = "Значения свойств \"key_column_name\" и \"value_column_name\" не должны совпадать";
                        return false;
                    }
                }
            }

            // Конец проверок определения источника значений по колонкам Excel-файла

            if (MappingData == null && !IsSheetNameSet)
            {
                // Either inline data or a sheet is enough; when a sheet is named, "data" may be
                // null.
                error = "Должно быть задано хотя бы одно из свойств \"data\" или \"sheet\"";
                return false;
            }

            return true;
        }
    }
}
