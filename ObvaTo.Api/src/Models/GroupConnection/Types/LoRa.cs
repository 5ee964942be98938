/*
 * Validates, creates and loads a group connection that is tied to a network server and a hex
 * DevEUI. Validate stops at the first failure, so the returned JObject holds at most one key, and
 * it is empty when the input passes. Create and Get both list the servers that belong to the same
 * system node, for the caller to pick from. Create reads them through VspClient when that client
 * is open, and Get reads them through the stored group's own session.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class LoRa : GroupConnectionType
    {
        internal LoRa(VspClient vspClient) : base(ConnectionGroupTypeEnum.LoRa, vspClient)
        { }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var error = new JObject();

            if (!props.ServerLoRa.HasValue)
            {
                error["serverLoRa"] = "Не задан сервер LoRa.";
                return error;
            }

            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                error["adapter"] = "Не задан идентификатор DevEUI.";
                return error;
            }

            // An odd-length value gets a leading zero so that it splits into whole bytes. For
            // example, "ABC" becomes "0ABC".
            var text = props.Adapter;

            if (text.Length % 2 == 1)
            {
                text = "0" + text;
            }

            bool omitted = false;

            // A null result from HexString.ToBytes is taken as a non-hex string.
            if (HexString.ToBytes(ref text, ref omitted) == null)
            {
                error["adapter"] = "Идентификатор DevEUI задан не верно. Ожидалась строка HEX-формата.";
                return error;
            }

            // The duplicate lookup uses the local text, which may differ from props.Adapter after
            // padding. props.Adapter itself is not changed here.
            if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.LoRa, null, props.Id, text, null))
            {
                error["adapter"] = "Идентификатор DevEUI должен быть уникальным.";
                return error;
            }

            // The timeout must lie within the minimum and maximum inclusive, counted in whole
            // seconds. The casts drop any fractional seconds from the bounds.
            if ((int)ConnectionTypeHelper.LoraMaxTimeOut.TotalSeconds < props.TimeOut
                || props.TimeOut < (int)ConnectionTypeHelper.LoraMinTimeOut.TotalSeconds)
            {
                error["timeOut"] = "Тайм-аут задан неверно.";
                return error;
            }

            return error;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var loraServers = new List<LoraServer>();

            // With no open client the server list stays empty. In that case ServerLoRa defaults to
            // 0 below.
            if (VspClient != null 
                && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    // ToArray runs the query before Select, so the LoraServer objects are built in
                    // memory.
                    loraServers.AddRange(session.Query<DbLoRaServer>()
                        .Where(r => r.SystemNodeId.Id == systemNodeId)
                        .ToArray()
                        .Select(r => new LoraServer
                        {
                            Id = r.Id,
                            Name = r.Name
                        }));
                }
            }

            var port = base.Create(systemNodeId);

            port.LoraServers = loraServers;
            port.Type = ConnectionTypeEnum.LoRa;
            port.ServerLoRa = loraServers.Any() ? loraServers.First().Id : 0;
            port.TimeOut = (int)ConnectionTypeHelper.LoraDefaultTimeOut.TotalSeconds;

            return port;
        }


        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var loraServers = new List<LoraServer>();

            loraServers.AddRange(group.Session.Query<DbLoRaServer>()
                        .Where(r => r.SystemNodeId.Id == group.SystemNodeId.Id)
                        .ToArray()
                        .Select(r => new LoraServer
                        {
                            Id = r.Id,
                            Name = r.Name
                        }));

            var port = base.Get(group);

            port.LoraServers = loraServers;

            // ServerLoRa is null when the group has no linked server.
            port.ServerLoRa = group.LoRaServerId?.Id;
            port.Adapter = group.AdapterId;
            port.TimeOut = group.TimeOut;

            return port;
        }

    }
}
