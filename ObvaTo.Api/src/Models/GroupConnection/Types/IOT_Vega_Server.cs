/*
 * Describes the IOT connection group type that polls through a Vega LoRa server. Create and Get
 * both build the list of LoRa servers belonging to the group's system node, and then pick the
 * selected server. Validate only requires that a server is chosen.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    ///<summary>
    /// Тип группы связи "IOT - Vega-Server".
    ///</summary>
    public class IOT_Vega_Server : GroupConnectionType
    {
        internal IOT_Vega_Server(VspClient vspClient) 
            : base(ConnectionGroupTypeEnum.IOT, vspClient)
        {
        }

        /// <summary>
        /// The LoRa server is the only required field. It fails only when the value is null.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            if (props.ServerLoRa == null)
            {
                errors["serverLoRa"] = "Не задан LoRa-сервер.";
            }

            return errors;
        }


        public override GroupConnectionProps Create(int systemNodeId)
        {
            // The list stays empty when VspClient is null or not opened, so no database query runs
            // in that case.
            var servers = new List<LoraServer>();

            // Выбрать настройки LoRa-серверов для текущего сервера ввода-вывода.
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var uow = VspClient.CreateUnitOfWork(true))
                {
                    // ToArray runs the filtered query first, and the projection to LoraServer then
                    // runs in memory.
                    servers.AddRange(
                        uow.Query<DbLoRaServer>().Where(r => r.SystemNodeId.Id == systemNodeId).ToArray().Select(r => new LoraServer
                        {
                            Id = r.Id,
                            Name = r.Name
                        }));
                }
            }

            var props = base.Create(systemNodeId);
            props.LoraServers = servers;
            props.Type = ConnectionTypeEnum.IOT_Vega_Server;
            // Selects the first server loaded, or 0 when the list is empty. The timeout defaults
            // to 3.
            props.ServerLoRa = servers.Any() ? servers.First().Id : 0;
            props.TimeOut = 3;
            return props;
        }


        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var servers = new List<LoraServer>();

            // Get queries through the group's own session, so it works without an open VspClient.
            servers.AddRange(
                group.Session.Query<DbLoRaServer>().Where(r => r.SystemNodeId.Id == group.SystemNodeId.Id).ToArray().Select(r => new LoraServer
                {
                    Id = r.Id,
                    Name = r.Name
                }));

            var props = base.Get(group);
            props.LoraServers = servers;
            // Null when the group has no LoRa server linked, which Validate then reports.
            props.ServerLoRa = group.LoRaServerId?.Id;
            props.TimeOut = group.TimeOut;
            return props;
        }
    }
}
