using System.Collections.Generic;
using System.Windows.Forms;

namespace ObvaTo
{
    /// <summary>
    /// Результат проверки введенных данных: признак, сообщения и элемент, который нужно показать
    /// пользователю. Нужен только окнам, поэтому собирается только в net48.
    /// </summary>
    public class ValidateDataResult
    {
        public bool IsValid { get; private set; }

        /// <summary>
        /// Элемент с неверным значением (может быть null).
        /// </summary>
        public Control Control { get; private set; }

        public List<ValidateDataMessage> Messages { get; private set; } = new List<ValidateDataMessage>();

        public ValidateDataResult(bool valid)
        {
            IsValid = valid;
        }

        public ValidateDataResult(string message, MessageBoxIcon icon)
            : this(null, message, icon)
        {
        }

        public ValidateDataResult(Control control, string message, MessageBoxIcon icon)
        {
            IsValid = false;
            Control = control;
            Messages.Add(new ValidateDataMessage(message, icon));
        }
    }

    public class ValidateDataMessage
    {
        public string Message { get; private set; }

        public MessageBoxIcon Icon { get; private set; }

        public ValidateDataMessage(string message, MessageBoxIcon icon)
        {
            Message = message;
            Icon = icon;
        }
    }
}
