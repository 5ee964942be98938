/*
 * Parses the server's reply to a login request into its public fields. Unlike
 * ReturnSavedDataResp.fromJSON, fromJSON lets Json.NET exceptions escape instead of returning
 * null.
 */
namespace ObvaTo.Drivers
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class UserAuthResp
    {
        public string cmd;
        public bool status;
        public string err_string;
        public string token;
        public string device_access;
        public bool consoleEnable;
        public List<string> command_list;
        public List<string> rx_setting;

        public static UserAuthResp fromJSON(string json)
        {
            var response = new UserAuthResp();
            response = JsonConvert.DeserializeObject<UserAuthResp>(json);
            return response;
        }
    }
}
