using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.GroupConnection;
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
        /// Deleting a group that does not exist deletes nothing and reports no success text.
        /// </summary>
        [Fact]
        public void DeletingAMissingGroupChangesNothing()
        {
            using var env = new ServiceTestEnvironment();
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            using var client = env.ConnectClient();
            var service = new GroupConnectionService(client, null);

            var result = service.Delete(int.MaxValue);

            Assert.Equal("Удаление группы:", result.Title);
            Assert.Null(result.Text);
            Assert.NotEqual(ResultType.Error, result.Type);
            Assert.Empty(service.Edit(int.MaxValue).Properties());
        }
    }
}
