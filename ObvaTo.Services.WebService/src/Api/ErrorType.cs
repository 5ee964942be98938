namespace ObvaTo.Api.Enums
{
    /// <summary>
    /// How the web client shows an error (sent as its name in camel case).
    /// </summary>
    public enum ErrorType
    {
        SimpleError,
        Warning,
        DeveloperMessage,
    }
}
