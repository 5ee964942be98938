using System;

namespace ObvaTo
{
    /// <summary>
    /// Ошибка, текст которой показывается пользователю как есть (без подробностей стека).
    /// </summary>
    public class UserException : Exception
    {
        public UserException(string message)
            : base(message)
        {
        }

        public UserException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
