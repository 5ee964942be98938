/*
 * One user right: a UserRightEnum key with an on/off flag.
 */
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.UserRights
{
    public class UserRight
    {
        public UserRightEnum Key { get; set; }
        public bool Value { get; set; }
    }
}
