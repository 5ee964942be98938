namespace ObvaTo.Drivers;

/// <summary>
/// Определяет, можно ли оптимизировать посылку двух EquipRequest  одного устройства
/// </summary>
public enum RequestMergeTypeEnum {
    /// <summary>
    /// Оптимизация не возможна - только 1 запрос на посылку
    /// </summary>
    None,

    /// <summary>
    /// Можно объединить задания протоколов по CanonString или числовой сумме
    /// </summary>
    Equal,

    /// <summary>
    /// Можно отправить один запрос вне зависимости от CanonString или числовой суммы
    /// </summary>
    Protocol
}
