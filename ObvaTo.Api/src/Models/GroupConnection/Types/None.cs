/*
 * Describes a group with no connection: Create only marks new props as ConnectionTypeEnum.None,
 * and Get returns the base props unchanged.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    /// <summary>
    /// Group with no connection. It has no fields of its own, so validation always passes.
    /// </summary>
    public class None : GroupConnectionType
    {
        internal None(VspClient misarenClient) : base(ConnectionGroupTypeEnum.None, misarenClient) { }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            // An empty object has no field keys, which callers read as no errors.
            return new JObject();
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var result = base.Create(systemNodeId);

            result.Type = ConnectionTypeEnum.None;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            // No fields are added, so the result holds only what the base class loads.
            return base.Get(group);
        }
    }
}
