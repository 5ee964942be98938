/*
 * Sorts server JSON messages: a message counts as debug output unless its cmd contains the name of
 * auth_resp or get_data_resp.
 */
namespace ObvaTo.Drivers
{
    using Newtonsoft.Json;

    public class LoRaVegaServerProtocol
    {
        public static bool IsDebugResponse(string message)
        {
            var response = new SimpleResponse();
            response = JsonConvert.DeserializeObject<SimpleResponse>(message, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Ignore });
            // Contains is a substring test, so any cmd that merely includes either enum name also
            // returns false.
            if (response.cmd.Contains(LoRaVegaServerCommand_Enum.auth_resp.ToString()) || response.cmd.Contains(LoRaVegaServerCommand_Enum.get_data_resp.ToString()))
            {
                return false;
            }
            return true;
        }
    }
}
