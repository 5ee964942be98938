/*
 * Checks a JSON-deserialized Excel import specification before it is used.
 * ExcelImportSpecification.Validate walks the sections in a fixed order (columns, constants,
 * mappings, multi_tag_mappings, objects) and skips every later step once the shared
 * GenericValidationResult holds an error. Column, constant and mapping entries validate themselves
 * through ISimpleValidator. Each object section is a GenericObjectImportSpecification, checked
 * against the FieldImportList attribute on its property in ExcelImportSpecificationObjects. Object
 * validation first indexes the field definitions by name into FieldSpecs, then checks the group
 * maps against those names and fills GroupFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaTo.Data.Validation;

namespace ObvaTo.External
{
    /// <summary>
    /// Placed on an object-section property to list the field names that section's field
    /// definitions may use; ValidateFields rejects any other name.
    /// </summary>
    public class FieldImportListAttribute : Attribute
    {
        public HashSet<string> Fields { get; set; } = null;

        public FieldImportListAttribute(params string[] fields)
        {
            Fields = VspCommonHelper.ToHashSet(fields);
        }
    }

    /// <summary>
    /// Describes how one imported object is filled: a list of field definitions, plus optional
    /// groups that each name a key field and map values to lists of field names.
    /// </summary>
    public class GenericObjectImportSpecification
    {
        [JsonProperty("fields")]
        public ObjectFieldImportSpecification[] Fields { get; set; }

        [JsonProperty("groups")]
        public ObjectFieldGroupImportSpecification[] FieldGroups { get; set; }

        /// <summary>
        /// Holds every field name that appears in any group map. It keeps its initial empty set
        /// when no groups are given.
        /// </summary>
        private HashSet<string> groupFields = new HashSet<string>();
        public HashSet<string> GroupFields { get => groupFields; }

        /// <summary>
        /// Field definitions indexed by Name. ValidateFields adds only entries that pass every
        /// check, so the first definition of a repeated name is kept and each later one is
        /// reported.
        /// </summary>
        private Dictionary<string, ObjectFieldImportSpecification> fieldSpecs = new Dictionary<string, ObjectFieldImportSpecification>();
        public Dictionary<string, ObjectFieldImportSpecification> FieldSpecs { get => fieldSpecs; }

        /// <summary>
        /// Collects one message per bad entry instead of stopping at the first. An entry is
        /// reported for its first failing check in this order: null, its own Validate, a name
        /// outside importAttr's list (skipped when importAttr is null), or a name already indexed.
        /// Example: fields [A, null, A] with A allowed gives errors for index 1 (null) and index 2
        /// (repeated name), joined with CRLF.
        /// </summary>
        bool ValidateFields(FieldImportListAttribute importAttr, out string error)
        {
            error = String.Empty;

            // A null or empty array fails at once with a single message, before any per-entry
            // check.
            if (Fields == null)
            {
                error = "Свойство \"fields\" не может быть null";
                return false;
            }

            if (!Fields.Any())
            {
                error = "Свойство \"fields\" должно содержать хотя бы одно определение поля";
                return false;
            }

            var errors = new List<string>();

            int specIndex = 0;

            foreach (var spec in this.Fields)
            {
                if (spec == null)
                {
                    errors.Add($"fields[{specIndex}]: объект не может быть null");
                }
                else if (!spec.Validate(out string validationError))
                {
                    errors.Add($"fields[{specIndex}]: {validationError}");
                }
                else if (importAttr != null && !importAttr.Fields.Contains(spec.Name))
                {
                    errors.Add($"fields[{specIndex}]: недопустимое имя поля \"{spec.Name}\"");
                }
                else if (fieldSpecs.ContainsKey(spec.Name))
                {
                    errors.Add($"fields[{specIndex}]: повторное определение поля \"{spec.Name}\"");
                }
                else
                {
                    fieldSpecs[spec.Name] = spec;
                }

                // Counts every entry, including nulls and failures, so the reported indices match
                // the positions in the JSON array.
                specIndex++;
            }

            if (errors.Any())
            {
                error = String.Join("\r\n", errors);
                return false;
            }

            return true;
        }

        bool ValidateGroups(out string error)
        {
            error = String.Empty;

            if (FieldGroups == null || !FieldGroups.Any())
            {
                return true;
            }

            // Groups are checked against the names actually defined in "fields", not the
            // attribute's list. This relies on ValidateFields having passed first, which
            // guarantees that Fields is non-null and holds no null entries.
            var fields = VspCommonHelper.ToHashSet(Fields.Select(f => f.Name));

            int groupIndex = 0;

            var errors = new List<string>();

            // Each bad group adds its own message, and a group reports only its first failure.
            foreach (var group in this.FieldGroups)
            {
                if (group == null)
                {
                    errors.Add($"groups[{groupIndex}]: объект группы не может быть null");
                }
                else if (!group.Validate(fields, out string validationError))
                {
                    errors.Add($"groups[{groupIndex}]: {validationError}");
                }

                groupIndex++;
            }

            if (errors.Any())
            {
                error = String.Join("\r\n", errors);
                return false;
            }

            // GroupFields is rebuilt only when every group is valid. Example: maps {1: [A, B]} and
            // {x: [B, C]} give {A, B, C}.
            groupFields = new HashSet<string>();

            this.FieldGroups.ForEach(g =>
            {
                g.FieldMap.ForEach(m => groupFields.AddRange(m.Value));
            });

            return true;
        }

        /// <summary>
        /// Fields must be validated before groups because ValidateGroups depends on that. A field
        /// error returns before the groups are looked at, so only field messages come back in that
        /// case.
        /// </summary>
        public virtual bool Validate(FieldImportListAttribute importAttr, out string error)
        {
            if (!ValidateFields(importAttr, out error))
            {
                return false;
            }

            if (!ValidateGroups(out error))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// An object section that can be switched off. "enabled" defaults to false, and while the
    /// section is disabled Validate passes without looking at fields or groups at all.
    /// </summary>
    public class OptionalObjectImportSpecification : GenericObjectImportSpecification
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; } = false;

        public override bool Validate(FieldImportListAttribute importAttr, out string error)
        {
            error = String.Empty;

            if (!Enabled)
            {
                return true;
            }

            return base.Validate(importAttr, out error);
        }
    }

    /// <summary>
    /// Each property's FieldImportList names the fields its definitions may use, and its
    /// JsonProperty name is used in error messages. ValidateObjectsSection requires Equip,
    /// EquipType and GroupConnection; Node and Address are optional but must be enabled together.
    /// </summary>
    public class ExcelImportSpecificationObjects
    {
        [JsonProperty("equip")]
        [FieldImportList("Name", "SerialNumber", "BusAddress", "Note", "Protocol", "Parity", "StopBits", "Retry")]
        public GenericObjectImportSpecification Equip { get; set; } = null;

        [JsonProperty("equip_type")]
        [FieldImportList("Code")]
        public GenericObjectImportSpecification EquipType { get; set; } = null;

        [JsonProperty("group_connection")]
        [FieldImportList("Name",
                        "Type",
                        "RxDelay",
                        "TimeOut",
                        "NetworkAddress",
                        "NetworkPort",
                        "NetworkProtocol",
                        "AdapterId",
                        "AdapterPassword",
                        "PhoneNumber",
                        "PhoneIMEI",
                        "PhoneNumber2",
                        "PhoneIMEI2",
                        "ComPortName",
                        "ComSpeed",
                        "InternalComPort",
                        "InternalComSpeed",
                        "InternalParity",
                        "InternalStopBits")]
        public GenericObjectImportSpecification GroupConnection { get; set; } = null;

        [JsonProperty("node")]
        [FieldImportList("Name")]
        public OptionalObjectImportSpecification Node { get; set; } = null;

        [JsonProperty("address")]
        [FieldImportList("Name")]
        public OptionalObjectImportSpecification Address { get; set; } = null;
    }

    /// <summary>
    /// Every section starts null, so a key missing from the JSON stays null and is then reported or
    /// skipped by Validate.
    /// </summary>
    public class ExcelImportSpecification
    {
        [JsonProperty("columns")]
        public ColumnImportSpecification[] Columns { get; set; } = null;

        [JsonProperty("mappings")]
        public TagMappingSpecification[] TagMappings { get; set; } = null;

        [JsonProperty("multi_tag_mappings")]
        public MultiTagMappingSpecification[] MultiTagMappings { get; set; } = null;

        [JsonProperty("constants")]
        public ConstantDefinitionSpecification[] Constants { get; set; } = null;

        [JsonProperty("objects")]
        public ExcelImportSpecificationObjects Objects { get; set; } = null;

        /// <summary>
        /// As soon as an error is recorded, every later step is skipped, and each collection
        /// reports only its first bad element. "columns" is required; "constants", "mappings" and
        /// "multi_tag_mappings" may be null. The mapping Validate calls may write default column
        /// indexes into the mapping objects.
        /// </summary>
        public GenericValidationResult<ExcelImportErrorEnum> Validate()
        {
            var validationResult = new GenericValidationResult<ExcelImportErrorEnum>();

            // Начало проверки секции "columns"
            ValidateSection(Columns,
                            validationResult,
                            ExcelImportErrorEnum.ColumnSectionMissingError,
                            ExcelImportErrorEnum.ColumnDefinitionError,
                            "columns");
            // Конец проверки секции "columns"

            if (validationResult.IsValid)
            {
                if (Constants != null)
                {
                    ValidateCollection(Constants,
                                       validationResult,
                                       ExcelImportErrorEnum.ConstantDefinitionError,
                                       "constants");
                }
            }

            if (validationResult.IsValid)
            {
                // Both mapping sections share MappingDefinitionError; the section-name prefix in
                // the message tells them apart.
                ValidateCollection(TagMappings,
                                   validationResult,
                                   ExcelImportErrorEnum.MappingDefinitionError,
                                   "mappings");
            }

            if (validationResult.IsValid)
            {
                ValidateCollection(MultiTagMappings,
                                   validationResult,
                                   ExcelImportErrorEnum.MappingDefinitionError,
                                   "multi_tag_mappings");
            }

            // Начало проверки секции "objects"
            if (validationResult.IsValid)
            {
                ValidateObjectsSection(validationResult);
            }
            // Конец проверки секции "objects"

            return validationResult;
        }

        /// <summary>
        /// A null collection records missingError with no message. Otherwise its elements are
        /// checked by ValidateCollection.
        /// </summary>
        void ValidateSection(IEnumerable<ISimpleValidator> collection,
                             GenericValidationResult<ExcelImportErrorEnum> validationResult,
                             ExcelImportErrorEnum missingError,
                             ExcelImportErrorEnum definitionError,
                             string collectionObjectName)
        {
            if (collection == null)
            {
                validationResult.Errors.Add(Error(missingError));
                return;
            }

            if (collection != null)
            {
                ValidateCollection(collection,
                                   validationResult,
                                   definitionError,
                                   collectionObjectName);
            }
        }

        /// <summary>
        /// Stops at the first element whose Validate fails and records definitionError with that
        /// element's position. For example, a failing third column gives "columns[2]: " followed by
        /// the element's message. A null collection records nothing.
        /// </summary>
        void ValidateCollection(IEnumerable<ISimpleValidator> collection,
                                GenericValidationResult<ExcelImportErrorEnum> validationResult,
                                ExcelImportErrorEnum definitionError,
                                string collectionObjectName)
        {
            if (collection != null)
            {
                int index = 0;

                foreach (var column in collection)
                {
                    if (!column.Validate(out string innerError))
                    {
                        string completeError = $"{collectionObjectName}[{index}]: {innerError}";

                        validationResult.Errors.Add(Error(definitionError, completeError));
                        return;
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// A null section records nothing here, since required sections were checked for null
        /// earlier. Validate is virtual, so Node and Address go through the optional override. The
        /// message starts with the section's JSON name, such as "equip", followed by CRLF and the
        /// joined field or group errors.
        /// </summary>
        void ValidateObjectSpecification(GenericObjectImportSpecification objectValidator,
                                         GenericValidationResult<ExcelImportErrorEnum> validationResult,
                                         FieldImportListAttribute importAttr,
                                         JsonPropertyAttribute propertyAttr)
        {
            if (objectValidator != null)
            {
                if (!objectValidator.Validate(importAttr, out string error))
                {
                    validationResult.Errors.Add(
                        Error(ExcelImportErrorEnum.ObjectDefinitionError,
                        $"Ошибка валидации определения объекта {propertyAttr.PropertyName}:\r\n{error}"));
                }
            }
        }

        /// <summary>
        /// Requires the objects section and its three required subsections, then validates each
        /// subsection that is present in a fixed order, and finally checks that Node and Address
        /// agree. Every step runs only while no error is recorded. This keeps the later uses of
        /// Objects from running when it is null.
        /// </summary>
        void ValidateObjectsSection(GenericValidationResult<ExcelImportErrorEnum> validationResult)
        {
            if (Objects == null)
            {
                validationResult.Errors.Add(Error(ExcelImportErrorEnum.ObjectSectionMissingError));
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.Equip == null)
                {
                    validationResult.Errors.Add(Error(ExcelImportErrorEnum.EquipSectionMissingError));
                }
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.EquipType == null)
                {
                    validationResult.Errors.Add(Error(ExcelImportErrorEnum.EquipTypeSectionMissingError));
                }
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.GroupConnection == null)
                {
                    validationResult.Errors.Add(Error(ExcelImportErrorEnum.GroupConnectionSectionMissingError));
                }
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.Equip != null)
                {
                    // The allowed field list and the JSON name are fetched by this property's name
                    // from the attributes on ExcelImportSpecificationObjects. The same pair is
                    // fetched for each section below.
                    var importAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, FieldImportListAttribute>(Objects, nameof(Objects.Equip));
                    var propertyAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, JsonPropertyAttribute>(Objects, nameof(Objects.Equip));

                    ValidateObjectSpecification(Objects.Equip, validationResult, importAttr, propertyAttr);
                }
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.EquipType != null)
                {
                    var importAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, FieldImportListAttribute>(Objects, nameof(Objects.EquipType));
                    var propertyAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, JsonPropertyAttribute>(Objects, nameof(Objects.EquipType));

                    ValidateObjectSpecification(Objects.EquipType, validationResult, importAttr, propertyAttr);
                }
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.GroupConnection != null)
                {
                    var importAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, FieldImportListAttribute>(Objects, nameof(Objects.GroupConnection));
                    var propertyAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, JsonPropertyAttribute>(Objects, nameof(Objects.GroupConnection));

                    ValidateObjectSpecification(Objects.GroupConnection, validationResult, importAttr, propertyAttr);
                }
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.Node != null)
                {
                    var importAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, FieldImportListAttribute>(Objects, nameof(Objects.Node));
                    var propertyAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, JsonPropertyAttribute>(Objects, nameof(Objects.Node));

                    ValidateObjectSpecification(Objects.Node, validationResult, importAttr, propertyAttr);
                }
            }

            if (validationResult.IsValid)
            {
                if (this.Objects.Address != null)
                {
                    var importAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, FieldImportListAttribute>(Objects, nameof(Objects.Address));
                    var propertyAttr = VspCommonHelper.GetAttribute<ExcelImportSpecificationObjects, JsonPropertyAttribute>(Objects, nameof(Objects.Address));

                    ValidateObjectSpecification(Objects.Address, validationResult, importAttr, propertyAttr);
                }
            }

            if (validationResult.IsValid)
            {
                // A missing Node or Address section counts as disabled. Example: Node enabled with
                // Address absent compares true with false and records
                // IncorrectUseOfAddressNodeSections; both absent, or both disabled, passes.
                var nodesSpecified = this.Objects.Node != null ? this.Objects.Node.Enabled : false;
                var addressesSpecified = this.Objects.Address != null ? this.Objects.Address.Enabled : false;

                if (nodesSpecified != addressesSpecified)
                {
                    validationResult.Errors.Add(Error(ExcelImportErrorEnum.IncorrectUseOfAddressNodeSections));
                }
            }
        }

        /// <summary>
        /// Error carrying only a code, used for missing sections.
        /// </summary>
        private GenericValidationError<ExcelImportErrorEnum> Error(ExcelImportErrorEnum error)
        {
            return new GenericValidationError<ExcelImportErrorEnum>(error);
        }

        /// <summary>
        /// Error carrying a code and a message that locates the problem.
        /// </summary>
        private GenericValidationError<ExcelImportErrorEnum> Error(ExcelImportErrorEnum error, string message)
        {
            return new GenericValidationError<ExcelImportErrorEnum>(error, message);
        }
    }
}
