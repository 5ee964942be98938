namespace ObvaTo.Api.Enums
{
    /// <summary>
    /// Kind of an operation result shown to the user.
    /// </summary>
    public enum ResultType
    {
        Success, Ok = Success, Info, Warning, Error, Failed, Danger, RedRaven,
    }
}
