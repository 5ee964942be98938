/*
 * User group model: optional Id, a name and its list of user rights.
 */
using System.Collections.Generic;

namespace ObvaTo.Services.WebService.Models.UserGroup
{
    public class UserGroup
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public List<UserRights.UserRight> UserRights { get; set; }
    }
}
