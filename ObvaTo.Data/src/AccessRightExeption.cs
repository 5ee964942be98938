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
        /// Each right is named by its Description in UserRights; a right with no
        /// UserRightAttribute (e.g. None, or a name that stands for no stored right) has no entry
        /// there and is left out of the list.
        /// </summary>
        static string GetMessage(params UserRightEnum[] rights)
        {
            var message = new StringBuilder();
            message.Append("Отказано в доступе из-за недостаточности прав.");
            var userRights = rights.Where(it => UserRightHelper.UserRights.ContainsKey(it)).ToArray();
            if (userRights.Length > 0)
            {
                var rightsDescriptions = string.Join("; ", userRights.Select(it => $"\"{UserRightHelper.UserRights[it].Description}\""));
                message.Append($"\r\nНет следующих прав: {rightsDescriptions}.");
            }
            return message.ToString();
        }
    }
}
