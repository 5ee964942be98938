namespace ObvaTo.Services.Extension.Itb.Methods
{
    /// <summary>
    /// Код ошибки ответа (<see cref="ErrorResponse.ErrorCode"/>)
    /// </summary>
    public enum ErrorResult
    {
        Ok,
        InternalError
    }
}
