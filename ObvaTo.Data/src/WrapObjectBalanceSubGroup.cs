/*
 * Pairs a balance group with a subgroup selector, so one group can appear once per subgroup.
 * Instances order by the group's Id and then by SubGroup, and display a label for the subgroup.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class WrapObjectBalanceSubGroup : WrapObject
    {
        /// <summary>
        /// The getter casts the base value, so a base Object that is not a DbBalanceGroup makes it
        /// throw.
        /// </summary>
        public new DbBalanceGroup Object { get => (DbBalanceGroup)base.Object; protected set => base.Object = value; }
        public BalanceSubGroupEnum SubGroup { get; set; }

        public WrapObjectBalanceSubGroup(DbBalanceGroup balanceGroupId, BalanceSubGroupEnum subGroup) : base(balanceGroupId)
        {
            this.SubGroup = subGroup;
        }

        public int CompareTo(object obj)
        {
            // The runtime types must match exactly, so a derived type also gets -1.
            if (obj == null || obj.GetType() != this.GetType())
                return -1;

            WrapObjectBalanceSubGroup x = (WrapObjectBalanceSubGroup)obj;

            var res = Object.Id.CompareTo(x.Object.Id);
            // Equal group Ids fall back to the enum order of SubGroup.
            if (res == 0)
                res = SubGroup.CompareTo(x.SubGroup);

            return res;
        }

        public override string ToString()
        {
            switch (SubGroup)
            {
                case BalanceSubGroupEnum.Sources:
                    return "Источники";
                case BalanceSubGroupEnum.Consumers:
                    return "Потребители";
                case BalanceSubGroupEnum.All:
                    return "Все";
                default:
                    // Any value outside the three listed displays as an empty string.
                    return string.Empty;
            }
        }
    }
}
