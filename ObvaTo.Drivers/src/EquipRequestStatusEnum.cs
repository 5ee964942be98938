namespace ObvaTo.Drivers
{
    /// <summary>
    /// None is 0, the value of an unset status.
    /// </summary>
    public enum EquipRequestStatusEnum
    {
        None,

        /// <summary>
        /// It is the mark that this request of the EquipTasks in the process
        /// </summary>
        InProcess,

        /// <summary>
        /// It is the mark that this request of the EquipTasks in the Complete!
        /// </summary>
        Complete
    }
}
