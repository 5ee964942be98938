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
    }
}
