/*
 * Builds the login message for the server: cmd is set to the name of auth_req, and toJson
 * serializes the public fields cmd, login and password.
 */
namespace ObvaTo.Drivers
{
    using Newtonsoft.Json;

    public class UserAuthReq
    {
        public string cmd;
        public string login;
        public string password;

        public UserAuthReq(string login, string password)
        {
            this.cmd = LoRaVegaServerCommand_Enum.auth_req.ToString();
            this.login = login;
            this.password = password;
        }

        public string toJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
