/*
 * Enumerations for the kind of adapter identifier value and for create or alter trigger actions.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Тип идентификатора адаптера
    /// </summary>
    public enum AdapterIdentificatorTypeEnum
    {
        Unknown = 0,
        Number = 1,
        Text = 2,
        Hex = 3,
    }
    public enum ActionTriggerEnum
    {
        CREATE,
        ALTER
    }
}
