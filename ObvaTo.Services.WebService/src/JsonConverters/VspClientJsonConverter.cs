/*
 * Writes a client container's state as an object that always has isOpened, adding server and port
 * only when connection settings are set.
 */
using System;
using ObvaTo.Services.WebService.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.JsonConverters
{
    internal class VspClientJsonConverter : JsonConverter<VspClientСontainer>
    {
        public override void WriteJson(JsonWriter writer, VspClientСontainer vsp, JsonSerializer serializer)
        {
            JObject jobj = new()
            {
               ["isOpened"] = vsp.IsOpened                
            };

            // Without settings the output is just {"isOpened":...}, with no null server or port
            // keys.
            if(vsp.ConnectionSettings != null)
            {
                jobj["server"] = vsp.ConnectionSettings.Address;
                jobj["port"] = vsp.ConnectionSettings.Port;
            }

            jobj.WriteTo(writer);
        }

        public override VspClientСontainer ReadJson(JsonReader reader, Type objectType, VspClientСontainer existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
