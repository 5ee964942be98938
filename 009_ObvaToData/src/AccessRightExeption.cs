using System.Text;
using System.Linq;

namespace ObvaTo.Data
{
    public class AccessRightExeption : UserException
    {
        public AccessRightExeption() : base(GetMessage())
        {
        }

        public AccessRightExeption(string message) : base(message)
        {
        }

        public AccessRightExeption(params UserRightEnum[] rights) : base(GetMessage(rights))
        {
        }

        /// <summary>
        /// Each right is looked up in UserRights by its Description; a right with no
        /// UserRightAttribute (e.g. None) throws KeyNotFoundException here.
        /// </summary>
        static string GetMessage(params UserRightEnum[] rights)
        {
            var message = new StringBuilder();
            message.Append("Отказано в доступе из-за недостаточности прав.");
            if (rights.Length > 0)
            {
                var rightsDescriptions = string.Join("; ", rights.Select(it => $"\"{UserRightHelper.UserRights[it].Description}\""));
                message.Append($"\r\nНет следующих прав: {rightsDescriptions}.");
            }
            return message.ToString();
        }
    }
}
