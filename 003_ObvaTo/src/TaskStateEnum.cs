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
        inQueue,
        Start,
        Started,
        Run,
        Running,
        Executing,
        Executed,
        Completion,
        Complete,
        Completed,
        CompleteError,
        Done,
        Ended,
        Stop,
        Stopped,
        Timeout,
        NeedDelete,
        Served_CanDelete
    }
}
