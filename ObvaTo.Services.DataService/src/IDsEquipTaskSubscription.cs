namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// A listener that waits for an equipment task (<see cref="DsEquipTask.Subscriptions"/>): a client task or the poll control task.
    /// </summary>
    internal interface IDsEquipTaskSubscription
    {
    }
}
