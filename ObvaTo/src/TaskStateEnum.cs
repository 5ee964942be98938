namespace ObvaTo
{
    /// <summary>
    /// Состояние задачи
    /// </summary>
    public enum TaskStateEnum
    {
        None,
        Init,
        New,
        NotStarted,
        Ready,
        Wait,
        Pending,
        // A request waiting to be taken into work (the data service's client contents): the same state as NotStarted
        inQueue = NotStarted,
        Start = Pending + 2,
        Started,
        Run,
        Running,
        Executing,
        Executed,
        Completion,
        // An ended task, as the data service's poll control and archive poll read its equip tasks: the same state as Completed
        Complete = Completed,
        Completed = Completion + 2,
        CompleteError,
        // A request answered in full (the data service's client contents): the same state as Completed
        Done = Completed,
        Ended = CompleteError + 2,
        Stop,
        Stopped,
        Timeout,
        NeedDelete,
        Served_CanDelete
    }
}
