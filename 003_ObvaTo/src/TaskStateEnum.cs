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
        Complete,
        Completed,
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
