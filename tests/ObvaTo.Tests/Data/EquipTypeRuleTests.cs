using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using Xunit;

namespace ObvaTo.Tests.Data
{
    public class EquipTypeRuleTests
    {
        /// <summary>
        /// Under a group connection a type is offered only for the connection kinds its catalogue entry lists
        /// (EquipTypeInfo.ConnectionTypes), as the equipment form and the web service's type list ask.
        /// </summary>
        [Fact]
        public void TypeIsRefusedForAConnectionKindItDoesNotList()
        {
            InitHelperOfData.Init();
            using var uow = new UnitOfWork(VspDataHelper.XpoDictionary);
            var maker = EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.SPT961];
            var listed = maker.EquipTypeInfo.ConnectionTypes.First(it => it.Key != ConnectionTypeEnum.None && it.Value != ConnectionTypeCaseEnum.None).Key;
            var notListed = ConnectionTypeHelper.ConnectionTypes.Keys.First(it => it != ConnectionTypeEnum.None && maker.EquipTypeInfo.GetConnectionTypeCase(it) == ConnectionTypeCaseEnum.None);

            Assert.True(EquipTypeHelper.AllowEquipType(maker, new DbGroupConnection(uow) { Type = (int)listed }));
            Assert.False(EquipTypeHelper.AllowEquipType(maker, new DbGroupConnection(uow) { Type = (int)notListed }));
        }

        /// <summary>
        /// The desktop's connection editor offers a type the groups of the kinds its catalogue entry lists for the
        /// case it asks (ConnectionTypeCaseEnum.GroupConnection, IsAlone): TSRV-024 lists the ASDV adapter for both
        /// cases and TFTP only on its own.
        /// </summary>
        [Fact]
        public void ConnectionEditorOffersTheGroupsOfTheKindsATypeListsForTheCase()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024);

            var inGroup = ConnectionTypeHelper.GetConnectionTypes(info, ConnectionTypeCaseEnum.GroupConnection);
            var alone = ConnectionTypeHelper.GetConnectionTypes(info, ConnectionTypeCaseEnum.IsAlone);

            Assert.Contains(ConnectionGroupTypeEnum.ASDV, inGroup);
            Assert.DoesNotContain(ConnectionGroupTypeEnum.Internet_TFTP, inGroup);
            Assert.Contains(ConnectionGroupTypeEnum.Internet_TFTP, alone);
        }
    }
}
