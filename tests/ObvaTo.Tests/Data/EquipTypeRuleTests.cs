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
    }
}
