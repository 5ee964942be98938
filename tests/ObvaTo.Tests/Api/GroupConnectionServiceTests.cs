using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.Api
{
    public class GroupConnectionServiceTests
    {
        /// <summary>
        /// The web form's way: the blank form (JSON) of a new group, filled in, saved through the client's
        /// unit of work into the database behind the application service, then read back as JSON.
        /// </summary>
        [Fact]
        public void GroupSavedFromTheFormIsReadBack()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            using var client = env.ConnectClient();
            var service = new GroupConnectionService(client, null);

            var form = service.Create(env.SystemNodeId);
            var type = (JObject)((JArray)form["connectionTypes"]).First();
            var props = type["data"]["props"].ToObject<GroupConnectionProps>();
            props.Name = "Группа 1";
            service.Save(props).GetAwaiter().GetResult();

            int id;
            using (var uow = client.CreateUnitOfWork())
                id = uow.Query<DbGroupConnection>().Single(g => g.Name == "Группа 1").Id;
            var edit = service.Edit(id);
            Assert.Equal("Группа 1", (string)edit["name"]);
            Assert.Equal((int)type["type"], (int)edit["groupType"]);
        }

        /// <summary>
        /// The check of an Eldis-1203 GPRS group finds a saved group with the same adapter id in the database
        /// and refuses the second one.
        /// </summary>
        [Fact]
        public void ASecondGroupWithTheAdapterOfASavedOneIsRefused()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            using var client = env.ConnectClient();
            var groupType = new GroupConnectionTypeService(client, null, new GroupConnectionTypeServiceOptions { MustBeInGroup = true })
                .ConnectionGroupTypes.Single(t => t.Type == ConnectionGroupTypeEnum.Eldis1203_GPRS);
            var first = groupType.Create(env.SystemNodeId);
            first.Name = "Элдис 1";
            first.Adapter = "123456789012345";
            new GroupConnectionService(client, null).Save(first).GetAwaiter().GetResult();

            var second = groupType.Create(env.SystemNodeId);
            second.Name = "Элдис 2";
            second.Adapter = first.Adapter;
            using var uow = client.CreateUnitOfWork();
            var errors = groupType.Validate(uow, second);

            Assert.Equal("Идентификатор адаптера должен быть уникальным.", (string)errors["adapter"]);
        }

        /// <summary>
        /// A GPRS modem group whose network port was left empty gets a field error for the port.
        /// </summary>
        [Fact]
        public void AGprsGroupWithoutAPortGetsAPortError()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            using var client = env.ConnectClient();
            var groupType = new GroupConnectionTypeService(client, null, new GroupConnectionTypeServiceOptions { MustBeInGroup = true })
                .ConnectionGroupTypes.Single(t => t.Type == ConnectionGroupTypeEnum.GPRS);
            var props = groupType.Create(env.SystemNodeId);
            props.Name = "GPRS 1";
            props.NetworkPort = null;
            using var uow = client.CreateUnitOfWork();
            var errors = groupType.Validate(uow, props);

            Assert.NotNull(errors["networkPort"]);
        }

        /// <summary>
        /// Every kind of group the form offers starts a new group as a connection type of the registry that belongs
        /// to that kind (the save looks the type up there), the GPRS modem and optical port groups among them.
        /// </summary>
        [Fact]
        public void EveryOfferedGroupStartsWithARegisteredTypeOfItsOwnKind()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            using var client = env.ConnectClient();
            var offered = new GroupConnectionTypeService(client, null, new GroupConnectionTypeServiceOptions { MustBeInGroup = true }).ConnectionGroupTypes;

            foreach (var groupType in offered)
            {
                var type = groupType.Create(env.SystemNodeId).Type;
                Assert.True(ConnectionTypeHelper.ConnectionTypes.TryGetValue(type, out var info), $"{groupType.Type}: {type}");
                Assert.Equal(groupType.Type, info.Group.Type);
            }
            Assert.Contains(offered, t => t.Type == ConnectionGroupTypeEnum.GPRS);
            Assert.Contains(offered, t => t.Type == ConnectionGroupTypeEnum.OptoPortIEC1107);
        }

        /// <summary>
        /// An ASSV adapter group saved as offered (GPRS, called through a modem) and then in the CSD mode keeps the
        /// registry's types and is read back in its mode, as the web form and the desktop's panel show it.
        /// </summary>
        [Fact]
        public void AssvGroupIsSavedAsOfferedAndInTheCsdMode()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            using var client = env.ConnectClient();
            var service = new GroupConnectionService(client, null);
            var groupType = new GroupConnectionTypeService(client, null, new GroupConnectionTypeServiceOptions { MustBeInGroup = true })
                .ConnectionGroupTypes.Single(t => t.Type == ConnectionGroupTypeEnum.ASSV);
            var props = groupType.Create(env.SystemNodeId);
            props.Name = "АССВ 1";
            props.Adapter = "12345678";
            props.Phone = "+79001234567";
            props.ComPort = new ObvaTo.Api.Services.Ports.Port { Type = ObvaTo.Api.Services.Enums.PortType.AnyModem };
            using (var uow = client.CreateUnitOfWork())
                Assert.False(groupType.Validate(uow, props).HasValues);
            service.Save(props).GetAwaiter().GetResult();

            int id;
            using (var uow = client.CreateUnitOfWork())
            {
                var group = uow.Query<DbGroupConnection>().Single(g => g.Name == "АССВ 1");
                Assert.Equal((int)ConnectionTypeEnum.ASSV_GPRS, group.Type);
                id = group.Id;
            }
            var edit = service.Edit(id);
            Assert.Equal((int)ConnectionGroupTypeEnum.ASSV, (int)edit["groupType"]);

            props.Id = id;
            props.Mode = ConnectionTypeEnum.ASSV_CSD;
            service.Save(props).GetAwaiter().GetResult();
            using (var uow = client.CreateUnitOfWork())
                Assert.Equal((int)ConnectionTypeEnum.ASSV_CSD, uow.GetObjectByKey<DbGroupConnection>(id).Type);
            var csd = ((JArray)service.Edit(id)["connectionTypes"]).Single(t => (int)t["type"] == (int)ConnectionGroupTypeEnum.ASSV)["data"]["props"];
            Assert.Equal((int)ConnectionTypeEnum.ASSV_CSD, (int)csd["mode"]);
            Assert.Equal((int)ConnectionTypeEnum.ASSV_GPRS, (int)csd["type"]);
        }
    }
}
