/*
 * Joins and splits user names of the form "domain\name".
 */
using System.Security;

namespace ObvaTo.Data
{
    public struct UserNameInfo
    {
        public string Name { get; private set; }
        public string Domain { get; private set; }

        public UserNameInfo(string domain, string name)
        {
            this.Domain = domain;
            this.Name = name;
        }

        public static string GetUserFullName(string domain, string userName)
        {
            var result = !string.IsNullOrEmpty(domain != null ? domain.Trim() : domain) ? domain.Trim() + @"\" : string.Empty;
            if (!string.IsNullOrEmpty(userName != null ? userName.Trim() : userName)) result += userName.Trim();
            return result;
        }

        public static UserNameInfo ParseUserFullName(string userFullName)
        {
            var nameParts = userFullName.Trim();
            var indexOfFirstBackSlash = nameParts.IndexOf(@"\");
            var indexOfLastBackSlash = indexOfFirstBackSlash;
            if (indexOfFirstBackSlash > 0 && indexOfLastBackSlash == nameParts.LastIndexOf((@"\")))
                return new UserNameInfo(nameParts.Substring(0, indexOfLastBackSlash),
                    indexOfLastBackSlash < nameParts.Length - 1 ? nameParts.Substring(indexOfLastBackSlash + 1, nameParts.Length - indexOfLastBackSlash - 1) : "");
            return new UserNameInfo(string.Empty, nameParts);
        }
    }
}
