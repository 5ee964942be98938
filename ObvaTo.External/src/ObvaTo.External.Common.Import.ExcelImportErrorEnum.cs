/*
 * Lists the errors an Excel import configuration check can report; every member except None
 * carries a Russian Description text naming the missing section or bad definition.
 */
using System.ComponentModel;

namespace ObvaTo.External
{
    public enum ExcelImportErrorEnum
    {
        /// <summary>
        /// As the first member, None has value 0, the default of any unset field of this type.
        /// </summary>
        None,
        [Description("Отсутствует секция columns")]
        ColumnSectionMissingError,
        [Description("Отсутствует секция mappings")]
        MappingSectionMissingError,
        [Description("Отсутствует секция objects")]
        ObjectSectionMissingError,

        /// <summary>
        /// These three concern subsections under objects, named as objects.equip and so on in their
        /// texts.
        /// </summary>
        [Description("Отсутствует секция objects.equip")]
        EquipSectionMissingError,
        [Description("Отсутствует секция objects.equip_type")]
        EquipTypeSectionMissingError,
        [Description("Отсутствует секция objects.group_connection")]
        GroupConnectionSectionMissingError,

        [Description("Ошибка в определении столбца")]
        ColumnDefinitionError,
        [Description("Ошибка в определении константы")]
        ConstantDefinitionError,
        [Description("Ошибка в определении маппинга")]
        MappingDefinitionError,
        [Description("Ошибка в определении объекта")]
        ObjectDefinitionError,
        [Description("Ошибка в определении поля объекта")]
        ObjectFieldDefinitionError,

        /// <summary>
        /// Used when only one of the node and address subsections is enabled, since both must be on
        /// or off together.
        /// </summary>
        [Description("Секции objects.node и objects.address должны быть включены или выключены одновременно")]
        IncorrectUseOfAddressNodeSections
    }
}
